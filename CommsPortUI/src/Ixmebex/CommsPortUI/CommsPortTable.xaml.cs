/*
 * Wraps a WpfTable in a scroll viewer to show one row per communications port, and relays the
 * table's callbacks to the host. The host calls Initialize, then fills rows with AddItem, keyed by
 * an id that SetData, GetCell, SelectRow and RemoveItem later use to find the row. On Loaded the
 * control registers its handlers with the table, and on Unloaded it removes them. Selection, cell
 * changes, button presses and combo or menu requests go out through public events, with exceptions
 * logged rather than thrown. Port and Baud edits are checked against the system lock state.
 */
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.WpfControls;
using Ixmebex.DeviceManager.Interface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using Ixmebex.Helpers;
using Ixmebex.UI;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using Ixmebex.UIControls;

namespace Ixmebex.CommsPortUI
{
    
    public partial class CommsPortTable : UserControl
    {
        #region All Images

        /// <summary>
        /// Taken from the running assembly's file name, so the image URIs resolve against whichever
        /// assembly this code is built into.
        /// </summary>
        static string s_ModuleName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// Static field initializers run in textual order before the static constructor, so
        /// s_ModuleName must stay above this line; for an assembly file Foo.dll the base ends in
        /// /Foo;component/Images/ and each image file name is appended to it.
        /// </summary>
        static string s_ImageURIbase = "pack://application:,,," + "/" + s_ModuleName + ";" + "component" + "/" + "Images" + "/";

        static BitmapImage s_EditPropertiesImage = null;
        static BitmapImage s_DirectionInImage = null;
        static BitmapImage s_DirectionOutImage = null;
        static BitmapImage s_DirectionBothImage = null;
        static BitmapImage s_ViewCommsImage = null;

        /// <summary>
        /// Runs once before first use, so every table instance shares the same bitmaps; each file
        /// must exist as a resource under Images in this assembly or the URI cannot be resolved.
        /// </summary>
        static CommsPortTable()
        {
            // UriSource is set between BeginInit and EndInit because BitmapImage accepts its
            // source only during initialization.
            s_EditPropertiesImage = new BitmapImage();
            s_EditPropertiesImage.BeginInit();
            s_EditPropertiesImage.UriSource = new Uri(s_ImageURIbase + "EditProperties24x24.png");
            s_EditPropertiesImage.EndInit();

            s_DirectionInImage = new BitmapImage();
            s_DirectionInImage.BeginInit();
            s_DirectionInImage.UriSource = new Uri(s_ImageURIbase + "DirectionIn24x24.png");
            s_DirectionInImage.EndInit();

            s_DirectionOutImage = new BitmapImage();
            s_DirectionOutImage.BeginInit();
            s_DirectionOutImage.UriSource = new Uri(s_ImageURIbase + "DirectionOut24x24.png");
            s_DirectionOutImage.EndInit();

            s_DirectionBothImage = new BitmapImage();
            s_DirectionBothImage.BeginInit();
            s_DirectionBothImage.UriSource = new Uri(s_ImageURIbase + "DirectionBoth24x24.png");
            s_DirectionBothImage.EndInit();

            s_ViewCommsImage = new BitmapImage();
            s_ViewCommsImage.BeginInit();
            s_ViewCommsImage.UriSource = new Uri(s_ImageURIbase + "ViewComms24x24.png");
            s_ViewCommsImage.EndInit();
        }
        #endregion

        /// <summary>
        /// Supplied by Initialize and null until it is called.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        private IDeviceProvider m_DeviceProvider = null;
        private IUserTransactionLog m_UserTransactionLog = null;

        public enum Direction { In, Out, Both }


        #region Constructor

        /// <summary>
        /// A failure in InitializeComponent is logged instead of thrown, so the host can still
        /// construct the control.
        /// </summary>
        public CommsPortTable()
        {
            try
            {
                InitializeComponent();

                // These calls help with image smoothing
                this.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                this.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion
        #region Methods

        // Call me first
        public void Initialize(IReferenceFrameManager rfm, IDeviceProvider dm, IUserTransactionLog iLog)
        {
            m_ReferenceFrameManager = rfm;
            m_DeviceProvider = dm;
            m_UserTransactionLog = iLog;
        }

        public bool IsAtLeastOneRowSelected()
        {
            return m_WpfTable.IsAtLeastOneRowSelected();
        }
        public List<DataRowState> GetSelectedRows()
        {
            return m_WpfTable.GetSelectedRows();
        }

        public List<DataRowState> GetDataRows()
        {
            return m_WpfTable.GetDataRows();
        }

        public void DeselectAllRows()
        {
            m_WpfTable.DeselectAllRows();
        }
        public void SelectRow(long nID, bool bChecked, bool bNotifySelectionChanged)
        {
            m_WpfTable.SelectRow(nID, bChecked, bNotifySelectionChanged);
        }

        /// <summary>
        /// Builds one row of cells and hands it to the table with nID as the row key, which later
        /// calls use to find this row; any failure while building or adding is logged, and the row
        /// is then absent.
        /// </summary>
        public void AddItem(
            long nID,
            ReferenceFrameUID deviceUID,
            string sCommsPort,
            string sCommsPortToolTip,
            string sBaudRate,

            BitmapImage deviceImage, 
            string sDeviceName,
            string sDeviceToolTip,
            string sProtocol,

            BitmapImage parentImage,
            string parentName,
            string sParentToolTip,

            PortAllocation portAllocation
            )
        {
            try
            {
                // Cells are positional: select checkbox, view-traffic button, edit button, port,
                // baud, device, protocol, location, then an empty text cell for live data that
                // SetData fills later; reordering them changes which column shows what.
                List<DataCellData> rowData = new List<DataCellData>();
                // The same no-status badge is the first image of both the device cell and the
                // location cell.
                BitmapImage noImponImage = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.StatusBadgeNone);

                // Add the items to the table
                rowData.AddRange(new DataCellData[] {
                    new DataCellData(false),
                    new DataCellData(s_ViewCommsImage, null, null),
                    new DataCellData(s_EditPropertiesImage, null, null),
                    new DataCellData(sCommsPort, sCommsPortToolTip),
                    new DataCellData(sBaudRate, null),
                    new DataCellData(noImponImage, deviceImage, sDeviceName, sDeviceToolTip),
                    new DataCellData(sProtocol, null),
                    new DataCellData(noImponImage, parentImage, parentName, sParentToolTip),   
                    new DataCellData("") });

                m_WpfTable.AddDataRow(nID, rowData, portAllocation);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void RemoveItem(long nID)
        {
            m_WpfTable.RemoveDataRow(nID);
        }
        
        public DataCellState GetCell(long uid, string columnIdentifier)
        {
            return m_WpfTable.GetCell(uid, columnIdentifier);
        }

        /// <summary>
        /// A sorting failure is logged rather than raised to the caller.
        /// </summary>
        public void SortOnField(string columnIdentifier)
        {
            try
            {
                m_WpfTable.SortOnField(columnIdentifier);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Other
        public bool IsAtLeastOneCellModified()
        {
            // True when the table reports at least one modified cell; an empty list gives false.
            bool modifiedCellPresent = false;
            if (m_WpfTable.GetModifiedCells().Count > 0)
                modifiedCellPresent = true;
            return modifiedCellPresent;
        }
        public void ForceChangeFocus()
        {
            m_WpfTable.ForceChangeFocus();
        }

        public void UndoChanges()
        {
            m_WpfTable.UndoChanges();
        }

        public void ReFrameAndReSortData()
        {
            m_WpfTable.ReFrameAndReSortData();
        }

        #endregion
        #region Events
        /// <summary>
        /// Loaded can fire more than once for the same control, each time paired with Unloaded, so
        /// this handler list must match the one in UserControl_Unloaded to avoid doubled
        /// subscriptions.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribe
            this.m_WpfTable.Subscribe(IsStateDependentReadOnlyHandler,
                                      IsUILockedHandler,
                                      SelectorComboBoxEnumerationHandler,
                                      GeneralComboBoxEnumerationHandler,
                                      GeneralMenuEnumerationHandler,
                                      CustomSelectionHandler,
                                      ColumnSortChangedHandler,
                                      DataRowStateSelectionChangedHandler,
                                      CellStateChangedHandler,
                                      NumericBoxChangedHandler,
                                      DegreesMinutesSecondsBoxChangedHandler,
                                      TextBoxChangedHandler,
                                      ButtonPressedHandler);

            // Note: this must happen after subscribing to properly ensure the event triggers
            this.m_WpfTable.OnlyFireUACChangeEventOnValidateOrUndo = true;
        }

        /// <summary>
        /// Passes exactly the handlers registered on Loaded so that all of them are removed from
        /// the table.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribe
            this.m_WpfTable.UnSubscribe(IsStateDependentReadOnlyHandler,
                                        IsUILockedHandler,
                                        SelectorComboBoxEnumerationHandler,
                                        GeneralComboBoxEnumerationHandler,
                                        GeneralMenuEnumerationHandler,
                                        CustomSelectionHandler,
                                        ColumnSortChangedHandler,
                                        DataRowStateSelectionChangedHandler,
                                        CellStateChangedHandler,
                                        NumericBoxChangedHandler,
                                        DegreesMinutesSecondsBoxChangedHandler,
                                        TextBoxChangedHandler,
                                        ButtonPressedHandler);
        }

        private void DegreesMinutesSecondsBoxChangedHandler(IUACDegreesMinutesSeconds nb, DataCellState cell)
        {
            
        }

        /// <summary>
        /// Returns false for every column and row, so no cell is made read-only by row state here.
        /// </summary>
        private bool IsStateDependentReadOnlyHandler(String columnIdentifier, long id)
        {
            return false;
        }

        /// <summary>
        /// Only Port and Baud consult the system lock, and every other column reports unlocked; for
        /// example, a Protocol edit returns false even while the system is locked.
        /// </summary>
        private bool IsUILockedForColumn(string columnIdentifier)
        {
            bool uiLocked = false;
            if (columnIdentifier == ColumnIdentifiers.Port || columnIdentifier == ColumnIdentifiers.Baud)
                uiLocked = Ixmebex.SystemManager.UILockState.IsUILocked();
            return uiLocked;
        }

        /// <summary>
        /// When the column is locked, shows the lock message in a modal dialog owned by this
        /// control's window before returning true to the table, so the user sees the reason.
        /// </summary>
        private bool IsUILockedHandler(String columnIdentifier, long id)
        {
            bool uiLocked = IsUILockedForColumn(columnIdentifier);
            if (uiLocked)
                WpfMessage.ShowDialog(SystemManager.UILockState.GetLockMessage(), WpfMessageBoxStyle.Ok, Window.GetWindow(this), true);            
            return uiLocked;
        }

        private List<String> SelectorComboBoxEnumerationHandler()
        {
            List<String> booms = new List<String>(); // This is a dummy that will never be called because we are overriding the combo box enumeration
            return booms;
        }

        public delegate List<object> GeneralComboBoxEnumeratorDelegate(WpfTable wpfTable, string columnIdentifier, long id);

        /// <summary>
        /// With no subscriber, or if the subscriber throws, the table receives an empty list; a
        /// subscriber that returns null passes null straight through.
        /// </summary>
        private List<object> GeneralComboBoxEnumerationHandler(WpfTable wpfTable, string columnIdentifier, long id)
        {
            List<object> comboBoxContents = new List<Object>();
            try
            {
                if (GeneralComboBoxEnumerationEvent != null)
                    comboBoxContents = GeneralComboBoxEnumerationEvent(wpfTable, columnIdentifier, id);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return comboBoxContents;
        }

        public delegate MenuItem GeneralMenuEnumeratorDelegate(WpfTable wpfTable, string columnIdentifier, long id);

        /// <summary>
        /// Follows the combo handler's pattern: an empty MenuItem is returned when nobody is
        /// subscribed or the subscriber throws.
        /// </summary>
        private MenuItem GeneralMenuEnumerationHandler(WpfTable wpfTable, string columnIdentifier, long id)
        {
            MenuItem menuItem = new MenuItem();
            try
            {
                if (GeneralMenuEnumerationEvent != null)
                    menuItem = GeneralMenuEnumerationEvent(wpfTable, columnIdentifier, id);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return menuItem;
        }

        private void CustomSelectionHandler(String customSelectionType, List<DataRowState> candidateRowsForSelection)
        {
            //Note: this will never be called because we will never use the standard checkboxes for row selection
        }

        private void ColumnSortChangedHandler(WpfTable sourceTable, Dictionary<long, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection)
        {
        }

        public delegate void DataRowStateSelectionChangedDelegate(DataRowState drs);
        public event DataRowStateSelectionChangedDelegate DataRowStateSelectionChangedEvent;
        /// <summary>
        /// Relays the table's selection change to the host; exceptions from host handlers are
        /// caught and logged so they do not propagate back into the table.
        /// </summary>
        private void DataRowStateSelectionChangedHandler(DataRowState drs)
        {
            try
            {
                if (DataRowStateSelectionChangedEvent != null)
                    DataRowStateSelectionChangedEvent(drs);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public delegate void CellStateChangedDelegate(List<DataCellState> listOfChangedCells);
        public event CellStateChangedDelegate CellStateChangedEvent;
        /// <summary>
        /// Forwards the whole list of changed cells in one call; if a host handler throws, the
        /// exception is logged and any later subscribers of the multicast event are not called.
        /// </summary>
        private void CellStateChangedHandler(List<DataCellState> listOfChangedCells)
        {
            try
            {
                if (CellStateChangedEvent != null)
                    CellStateChangedEvent(listOfChangedCells);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void NumericBoxChangedHandler(UACNumericBox nb, DataCellState cell)
        {

        }

        private void TextBoxChangedHandler(UACTextBox tb, DataCellState cell)
        {

        }

        public delegate void ButtonPressedDelegate(DataCellState dcs);
        public event ButtonPressedDelegate ButtonPressedEvent;
        /// <summary>
        /// Passes the pressed cell on unchanged; as with the other relays, a throwing host handler
        /// is logged and later subscribers are skipped.
        /// </summary>
        private void ButtonPressedHandler(DataCellState cell)
        {
            try
            {
                if (ButtonPressedEvent != null)
                    ButtonPressedEvent(cell);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Updates the live-data cell of the row whose id equals dUID.Value, so the row must have
        /// been added with that value as nID. Inbound text is drawn in lime and outbound text in a
        /// fixed opaque ARGB colour, and the modification state is left at its default.
        /// </summary>
        public void SetData(DeviceUID dUID, string displayString, bool bInbound)
        {
            Color dataColor = bInbound ? Colors.Lime : Color.FromArgb(0xFF, 0xFF, 0x80, 0x80);
            DataCellState dcs = m_WpfTable.GetCell(dUID.Value, ColumnIdentifiers.Data);
            dcs.SetData(dataColor, displayString, default(ModificationState), null);
        }
        #region ScrollHack
        /// <summary>
        /// The window does not allow scroll wheel usage, and no combination of focusable/IsEnabled/HitTestVisability worked
        /// </summary>
        private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Registered with handledEventsToo set to true, so this handler still runs after an
            // element inside the table has already marked the wheel event handled.
            m_WpfTable.RemoveHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
            m_WpfTable.AddHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);
        }
        private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            // Delta is positive for wheel-up, and dividing by 5 turns a standard 120 notch into 24
            // pixels; subtracting it scrolls up, so an offset of 300 with Delta 120 becomes 276,
            // and Delta -120 gives 324.
            double scrollPixels = ((MouseWheelEventArgs)e).Delta / 5.0;

            double verticalOffset = m_ScrollViewer.VerticalOffset;

            m_ScrollViewer.ScrollToVerticalOffset(verticalOffset - scrollPixels);
        }
        #endregion

        /// <summary>
        /// Raised from the enumeration handlers above; with no subscriber the table gets an empty
        /// list or an empty MenuItem.
        /// </summary>
        public event GeneralComboBoxEnumeratorDelegate GeneralComboBoxEnumerationEvent;
        public event GeneralMenuEnumeratorDelegate GeneralMenuEnumerationEvent;
        #endregion
    }
}
