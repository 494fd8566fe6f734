/*
 * Hosts the beacon import screen and acts as the view for a presenter. User actions are forwarded
 * to the presenter: choosing a port or a beacon type, reading a file, and importing the selected
 * rows. The presenter pushes beacon lists and connection states back through the view methods,
 * which queue their work onto the UI thread. Selection changes raised by the embedded table drive
 * the Import button, and both Close and Import detach from the presenter before closing the host
 * window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Ixmebex.DeviceInterfaces.IWand;
using Ixmebex.DeviceInterfaces.IWand.Enumerates;
using Ixmebex.DeviceInterfaces.IWand.Presenter;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Jalderen.DeviceInterfaces.IWand.Data;
using DeviceManager.Interface;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for WpfiWAND.xaml
    /// </summary>
    public partial class WpfiWAND
        : UserControl, IiWandView, IView<IiWandView, IiWandPresenter>
    {
        private IUserTransactionLog m_Log = null;
        private IiWandPresenter m_Presenter;

        /// <summary>
        /// Sets pixel-snapped rendering, wires the table's selection event and puts the buttons in
        /// their starting state. Import stays disabled until a row is selected. Failures are logged
        /// rather than thrown, so construction still completes.
        /// </summary>
        public WpfiWAND()
        {
            try
            {
                InitializeComponent();

                SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

                // Initialize the view.
                m_WpfiWANDTable.DataRowStateSelectionChangedEvent += m_WpfiWANDTable_DataRowStateSelectionChangedEvent;
                m_ImportButton.IsEnabled = false;
                m_FileButton.IsEnabled = true;
                // The tick handler swaps the status text colour every 300 ms, so one full blink
                // takes 600 ms.
                m_ConnectingTimer.Interval = TimeSpan.FromMilliseconds(300);
                m_ConnectingTimer.Tick += m_ConnectingTimer_Tick;
                m_ConnectingTextBlock.Text = String.Empty;
            }
            catch (System.Exception oE)
            {
                WindowsEvent.Log(oE);
            }
        }

        private readonly DispatcherTimer m_ConnectingTimer = new DispatcherTimer();

        public IiWandPresenter GetPresenterContract
        {
            get { return m_Presenter; }
        }

        /// <summary>
        /// Forwards the chosen port to the presenter, then logs the value the presenter now holds
        /// rather than the combo box item.
        /// </summary>
        private void m_PortComboBox_SelectionChangeEvent(object sender, object newValue)
        {
            m_Presenter.CommunicationsPort = m_PortComboBox.SelectedItem as string;
            m_Log.LogUserTransaction("iWAND Tool : Port Combo selection changed : " + m_Presenter.CommunicationsPort?.ToString());
        }

        /// <summary>
        /// Starts each load with no selection and an empty table, so no rows from an earlier use
        /// remain until the presenter populates it again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs ea)
        {
            m_WpfiWANDTable.DeselectAllRows();
            m_WpfiWANDTable.Clear();
        }

        /// <summary>
        /// Ignores the single row it is given and re-reads the whole selection. It logs each
        /// selected row's address, then enables Import only while at least one row remains
        /// selected.
        /// </summary>
        private void m_WpfiWANDTable_DataRowStateSelectionChangedEvent(DataRowState drs)
        {
            List<DataRowState> rows = m_WpfiWANDTable.GetSelectedRows();
            foreach (DataRowState row in rows)
            {
                string address = row.GetCell(ColumnIdentifiers.Address).DataCellData.Data.ToString();
                m_Log.LogUserTransaction("iWAND Tool : Table row selection change : " + address + " : " + row.Selected.ToString());
            }

            if (m_WpfiWANDTable.IsAtLeastOneRowSelected() == true)
            {
                m_ImportButton.IsEnabled = true;
                return;
            }

            m_ImportButton.IsEnabled = false;
        }

        /// <summary>
        /// Stops the blinking and detaches before closing. When the control is not inside a Window,
        /// GetWindow returns null and nothing is closed.
        /// </summary>
        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            m_Log.LogUserTransaction("iWAND Tool : Close button clicked");

            // Stop the timer flashing the connecting text.
            m_ConnectingTimer.Stop();

            DetachFromPresenter();
            Window parent = Window.GetWindow(this);

            // If we can find a window then close it.
            if (parent != null)
            {
                parent.Close();
            }
        }

        /// <summary>
        /// Collects the IDs of the selected rows, which AddBeacon sets from each beacon's Handle,
        /// and passes them to the presenter as the import set. For example, rows added with handles
        /// 7 and 12 give [7, 12]. The completion log, detach and close run only after the presenter
        /// call returns; an exception from it skips them.
        /// </summary>
        private void m_ImportButton_Click(object sender, EventArgs e)
        {
            m_Log.LogUserTransaction("iWAND Tool : Import button clicked");

            List<DataRowState> rows = m_WpfiWANDTable.GetSelectedRows();
            List<long> selectedUIDs = new List<long>();

            foreach (DataRowState row in rows)
            {
                selectedUIDs.Add(row.ID);
            }

            m_Presenter.Import(selectedUIDs);

            m_Log.LogUserTransaction("iWAND Tool : Import completed normally");

            // Stop the timer flashing the connecting text.
            m_ConnectingTimer.Stop();

            DetachFromPresenter();

            Window parent = Window.GetWindow(this);

            // If we can find a window then close it.
            if (parent != null)
            {
                parent.Close();
            }
        }

        /// <summary>
        /// Picks the default folder for the running Windows version. Windows 7 or later gets the
        /// public documents path, a reported name of XP gets the All Users path, and anything else
        /// gets an empty string, which the file button treats as having no default.
        /// </summary>
        private string GetDefaultPath()
        {
            // Read the operating system.
            string sOSName = Ixmebex.ProductSettings.OperatingSystem;
            string path = string.Empty;

            // If we are running Win 7 or later then try to open the default folder on desktop.
            if (Ixmebex.ProductSettings.Windows7orLater)
            {
                path = @"C:\Users\Public\Documents\Ixmebex\iWAND_6G_Configurator\Default";
            }
            // Else if we are running XP.
            else if (sOSName == "XP")
            {
                path = @"C:\Documents and Settings\All Users\Documents\Ixmebex\iWAND_6G_Configurator\Default";
                // Else more detailed version is unknown.
            }
            else
            {
                path = @"";
            }

            return path;
        }

        /// <summary>
        /// Opens a Windows Forms file picker at the default folder only when that path is non-empty
        /// and the folder exists, and otherwise at C:\. For example, on Windows 7 with the default
        /// folder not yet created, it opens at C:\. Only an OK result passes the chosen file to the
        /// presenter.
        /// </summary>
        private void m_FileButton_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog oOpenFileDialog = new System.Windows.Forms.OpenFileDialog();

            // Initial directory cannot be blank or empty, make sure we have root operating directory.
            string path = GetDefaultPath();
            oOpenFileDialog.InitialDirectory = @"C:\";
            if (!string.IsNullOrEmpty(path))
            {
                if (Directory.Exists(path))
                {
                    oOpenFileDialog.InitialDirectory = path;
                }
            }

            if (oOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_Presenter.RetrieveFromFile(oOpenFileDialog.FileName);
                m_Log.LogUserTransaction("iWAND Tool : Import from file completed");
            }

            oOpenFileDialog.Dispose();
        }

        #region IiWandView Members

        /// <summary>
        /// Supplies the log that every handler writes to; m_Log stays null until this runs, so it
        /// must come before any user action.
        /// </summary>
        public void Initialize(IUserTransactionLog iLog)
        {
            m_Log = iLog;
        }

        public void PopulateAvailableSerialPorts(object[] portList)
        {
        }

        /// <summary>
        /// Can be called from any thread, because the work is queued on the control's dispatcher at
        /// Render priority and runs later; the table is not yet updated when this returns. The
        /// queued work clears the table, adds every beacon and sorts on LastUpdated. A beacon that
        /// fails to add is logged by the table and skipped. The lambda reads the captured
        /// listOfBeacons, the same object passed as its argument.
        /// </summary>
        public void PopulateImportedBeacons(IEnumerable<iWandBeaconPropertyContainer> listOfBeacons)
        {
            Action<IEnumerable<iWandBeaconPropertyContainer>> iwandAction = new Action<IEnumerable<iWandBeaconPropertyContainer>>(setTargetList =>
            {
                m_WpfiWANDTable.Clear();

                foreach (iWandBeaconPropertyContainer container in listOfBeacons)
                {
                    m_WpfiWANDTable.AddBeacon(container);
                }

                // We sort twice because sorting by last updated  leaves the seconds values in the wrong order.
                // So by sorting twice it applies the correct changes and trys to preserve seconds order.
                m_WpfiWANDTable.SortOnField(ColumnIdentifiers.LastUpdated);
                m_WpfiWANDTable.SortOnField(ColumnIdentifiers.LastUpdated);
            });

            this.Dispatcher.BeginInvoke(iwandAction, DispatcherPriority.Render, listOfBeacons);
        }

        /// <summary>
        /// Queued onto the UI thread like PopulateImportedBeacons, this shows the state's enum name
        /// as the status text. In-progress and connecting start the blink timer; any other state
        /// stops it and leaves a steady colour, which is lime only when connected.
        /// </summary>
        public void SetWandState(iWandState eIWandState)
        {
            Action<iWandState> iwandStateChangeAction = new Action<iWandState>(setState =>
            {
                m_ConnectingTextBlock.Text = eIWandState.ToString();

                // Scanning.
                if (eIWandState == iWandState.InProgress)
                {
                    // Although this sets SteelBlue, the first timer tick turns the text orange,
                    // because the tick handler treats any colour other than orange as the off
                    // phase. Scanning therefore blinks orange and transparent just as connecting
                    // does.
                    m_ConnectingTextBlock.Foreground = Brushes.SteelBlue;

                    // Start the timer.
                    m_ConnectingTimer.Start();
                }
                // Connecting.
                else if (eIWandState == iWandState.Connecting)
                {
                    m_ConnectingTextBlock.Foreground = Brushes.Orange;

                    // Start the timer.
                    m_ConnectingTimer.Start();
                }
                else
                {
                    // Stop the timer.
                    m_ConnectingTimer.Stop();

                    if (eIWandState == iWandState.Connected)
                    {
                        // If connected.
                        m_ConnectingTextBlock.Foreground = Brushes.Lime;
                    }
                    else
                    {
                        // Else.
                        m_ConnectingTextBlock.Foreground = Brushes.SteelBlue;
                    }
                }
            });

            this.Dispatcher.BeginInvoke(iwandStateChangeAction, DispatcherPriority.Render, eIWandState);
        }

        /// <summary>
        /// Alternates between orange and transparent on each tick by comparing the current brush
        /// with the Brushes.Orange brush that both this handler and SetWandState assign.
        /// </summary>
        private void m_ConnectingTimer_Tick(object sender, EventArgs e)
        {
            if (m_ConnectingTextBlock.Foreground == Brushes.Orange)
            {
                m_ConnectingTextBlock.Foreground = Brushes.Transparent;
            }
            else
            {
                m_ConnectingTextBlock.Foreground = Brushes.Orange;
            }
        }

        /// <summary>
        /// Shows the message in a modal box with OK and Cancel when bOkCancel is true, or OK alone
        /// otherwise, and returns the box's result to the caller.
        /// </summary>
        public bool DisplayConfigurationWarnings(string sMessage, bool bOkCancel)
        {
            return WpfMessage.ShowDialog(sMessage, bOkCancel == true ? WpfMessageBoxStyle.eOkCancel : WpfMessageBoxStyle.eOk);
        }

        public void UpdateProgressBar(double dPercentComplete)
        {
            // Nothing to do. Caters for Win Forms version of the view.
        }

        /// <summary>
        /// Detaching also runs whenever the grid is unloaded, so it happens when the host closes
        /// other than through the Close or Import buttons; after those buttons it runs a second
        /// time.
        /// </summary>
        private void Grid_Unloaded(object sender, RoutedEventArgs e)
        {
            DetachFromPresenter();
        }

        #endregion

        /// <summary>
        /// An item that is not a DeviceTypeInformation becomes null, and the null-conditional then
        /// adds nothing after the log text.
        /// </summary>
        private void m_BeaconTypeComboBox_SelectionChangeEvent(object sender, object newValue)
        {
            m_Presenter.CurrentBeaconType = m_BeaconTypeComboBox.SelectedItem as DeviceTypeInformation;
            m_Log.LogUserTransaction("Beacon Discovery Tool : Default beacon type selection changed : " + m_Presenter.CurrentBeaconType?.ToString());
        }
    }
}
