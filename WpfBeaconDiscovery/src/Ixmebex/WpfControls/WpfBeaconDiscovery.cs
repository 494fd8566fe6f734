/*
 * Acts as the view for a discovery presenter. It copies the transceiver, signal type and beacon
 * type chosen in the combo boxes into the presenter, starts discovery and identification through
 * it, and shows a modal progress dialog while they run. The presenter sends results back through
 * UpdateBeacons, possibly from another thread, and that method rebuilds the table and, when
 * positions are available, the proximity map. The selected table rows drive the selection on the
 * map and enable Identify and Import. Initialize must supply a log before any handler runs,
 * because every handler writes to it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

using DeviceInterfaces.Discovery;

using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    public partial class WpfBeaconDiscovery: UserControl,
                                             IDiscoveryView,
                                             IView<IDiscoveryView, IDiscoveryPresenter>
    {
        /// <summary>
        /// Gets one line for every user action; it is set only by Initialize.
        /// </summary>
        Ixmebex.UI.IUserTransactionLog            m_Log;
        /// <summary>
        /// Is non-null only while a button handler shows a progress dialog, so UpdateBeacons can
        /// close that dialog through this field; the handlers set it back to null once ShowDialog
        /// returns.
        /// </summary>
        DiscoveryProgressWindow                     m_DiscoveryProgressWindow;
        IDiscoveryPresenter m_Presenter;
        /// <summary>
        /// Is read from settings in the constructor and used only in the text of the discovery
        /// dialog; it stays 0 if the setting is missing or cannot be parsed.
        /// </summary>
        double                                      m_dOperatingRangeMetres;

        #region Constructors and Initialisers...

        public WpfBeaconDiscovery()
        {
            try
            {
                InitializeComponent();
                m_WpfMiniChart.ShowDimensions = false;
                m_WpfMiniChart.ZoomToFitIncludesBackground = false;
                m_WpfBeaconDiscoveryTable.DataRowStateSelectionChangedEvent += new WpfBeaconDiscoveryTable.DataRowStateSelectionChangedDelegate(m_WpfBeaconDiscoveryTable_DataRowStateSelectionChangedEvent);
                // All three actions start disabled: row selection enables Identify and Import, and
                // the Discover and Identify handlers re-enable Discover when they finish.
                m_GetBeaconTypeButton.IsEnabled = false;
                m_ImportButton.IsEnabled = false;
                m_DiscoverButton.IsEnabled = false;

                // If Open(false) returns null, the range keeps its default of 0.
                var xSerializer = ApplicationSerializer.Open(false);
                if (xSerializer != null)
                {
                    try
                    {
                        // Parsing uses the invariant culture, so a stored value such as 250.5
                        // reads the same under any regional setting; a failed parse is logged,
                        // leaves the range unchanged, and construction carries on.
                        m_dOperatingRangeMetres = Double.Parse(xSerializer.GetSettingsData("Job", "DefaultOperatingDepthMetres"), CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void Initialize(IUserTransactionLog iLog)
        {
            m_Log = iLog;
        }

        /// <summary>
        /// When the presenter can give beacon positions, this shows the proximity map and widens
        /// the host window; otherwise it hides the map, empties the chart and narrows the window.
        /// Window.GetWindow needs the control to already be inside a window.
        /// </summary>
        void SetMiniChartEnabledDisabled()
        {
            if (m_Presenter.CanProvideBeaconPositionInformation)
            {
                m_ProximityMapGroupBox.Visibility = Visibility.Visible;
                Window.GetWindow(this).Width = 1295;
            }
            else
            {
                m_ProximityMapGroupBox.Visibility = Visibility.Hidden;
                m_WpfMiniChart.Clear();
                Window.GetWindow(this).Width = 1005;
            }
        }
        #endregion

        #region IDevicePresenterUse...

        public IDiscoveryPresenter GetPresenterContract
        {
            get { return m_Presenter; }
        }

        #endregion

        #region Combo box selection change...


        private void m_TransceiverComboBox_SelectionChangeEvent(object sender, object newValue)
        {
            // The old band and signal type are saved before the new transceiver is set, because
            // the comparisons below need the earlier values and the presenter's signal type may
            // change along with the transceiver.
            Frequency_Band oldBand = m_Presenter.CurrentTransceiver.TransceiverBand;
            SignalType allowableSignals = m_Presenter.CurrentSignalType;

            m_Presenter.CurrentTransceiver = m_TransceiverComboBox.SelectedItem as ITransceiver;
            if (oldBand != m_Presenter.CurrentTransceiver.TransceiverBand)
            {
                // When the band changes, the frequency combo is asked to fill its items again.
                m_FrequencyBandComboBox.FireGeneralComboBoxEnumeratorEvent();
            }

            if(m_Presenter.CurrentSignalType != allowableSignals)
            {
                // Keeps the combo in step with the presenter by selecting the description text of
                // the signal type the presenter now holds.
                m_FrequencyBandComboBox.SelectedItem = m_Presenter.CurrentSignalType.GetDescriptionAttributeFromEnumValue();
            }
            SetMiniChartEnabledDisabled();
            m_Log.LogUserTransaction("Beacon Discovery Tool : Transceiver Combo selection changed : " + m_Presenter.CurrentTransceiver.ToString());
        }

        private void m_FrequencyBandComboBox_SelectionChangeEvent(object sender, object newValue)
        {
            // Turns the selected description text back into its SignalType value; the combo items
            // are the description strings of that enum.
            m_Presenter.CurrentSignalType = (SignalType)EnumSupport.GetEnumFromDescriptionAttribute(typeof(SignalType), m_FrequencyBandComboBox.SelectedItem as string);
            m_Log.LogUserTransaction("Beacon Discovery Tool : Signal Set Combo selection changed : " + m_Presenter.CurrentSignalType.ToString());
        }

        private void m_BeaconTypeComboBox_SelectionChangeEvent(object sender, object newValue)
        {
            // Any other selection, including no selection, becomes null, and the null-conditional
            // call keeps the log line working in that case.
            m_Presenter.CurrentBeaconType = m_BeaconTypeComboBox.SelectedItem as global::DeviceManager.Interface.DeviceTypeInformation;
            m_Log.LogUserTransaction("Beacon Discovery Tool : Default beacon type selection changed : " + m_Presenter.CurrentBeaconType?.ToString());
        }

        #endregion

        #region IDiscoveryView...

        public List<MiniChartObject> GetWaypointList()
        {
            // Hands the presenter the chart's MiniChartObjects, which hold the waypoints drawn on
            // the map.
            return m_WpfMiniChart.MiniChartObjects;
        }
        #endregion

        #region Events...
        private void m_ZoomToFit_Click(object sender, EventArgs ea)
        {
            m_Log.LogUserTransaction("Beacon Discovery Tool : Zoom to Fit clicked");

            m_WpfMiniChart.ZoomToFit();
        }
        #endregion


        #region Events...

        private void UserControl_Loaded(object sender, RoutedEventArgs ea)
        {
            // The chart and table are reset every time the control is loaded; the boresight radius
            // set here is also used to scale beacon positions in UpdateBeacons.
            m_WpfMiniChart.ShowDimensions = false;
            m_WpfMiniChart.BoresightRadiusMetres = 100;

            m_WpfBeaconDiscoveryTable.DeselectAllRows();

            m_WpfMiniChart.Clear();                                                 // Remove existing beacon waypoints
            m_WpfBeaconDiscoveryTable.Clear();                                      // Remove existing beacon rows
        }

        private void m_WpfBeaconDiscoveryTable_DataRowStateSelectionChangedEvent(DataRowState drs)
        {
            // The map selection is rebuilt from the table on every change, and each chart item is
            // found by the text of its row's Address cell.
            var dataRowStateList = m_WpfBeaconDiscoveryTable.GetSelectedRows();

            //We clear all selected before just in case we are changing the selected row from 
            //one beacon to another. Because the beacon selected change event is not fired in this case.
            //So we just clear all and select what we have now.
            m_WpfMiniChart.ClearAllSelected();

            foreach (var dataRowState in dataRowStateList)
            {
                var sAddress = dataRowState.GetCell(ColumnIdentifiers.Address).DataCellData.Data.ToString();
                m_WpfMiniChart.SetSelectionState(sAddress, dataRowState.Selected);
                m_Log.LogUserTransaction("Beacon Discovery Tool : Table row selection change : " + sAddress + " : " + dataRowState.Selected.ToString());
            }

            // Identify and Import need at least one selected row, so both buttons follow the
            // selection state.
            if (m_WpfBeaconDiscoveryTable.IsAtLeastOneRowSelected())
            {
                m_GetBeaconTypeButton.IsEnabled = true;
                m_ImportButton.IsEnabled = true;
            }
            else
            {
                m_GetBeaconTypeButton.IsEnabled = false;
                m_ImportButton.IsEnabled = false;
            }
        }
        private void m_DiscoveryButton_Click(object sender, System.EventArgs e)
        {
            m_Log.LogUserTransaction("Beacon Discovery Tool : Discover button clicked");

            // The combo selections are copied into the presenter again before starting, so it uses
            // what is shown even if no change event reached it.
            m_Presenter.CurrentTransceiver = m_TransceiverComboBox.SelectedItem as ITransceiver;

            var sFrequency = m_FrequencyBandComboBox.SelectedItem as string;
            m_Presenter.CurrentSignalType = (SignalType)EnumSupport.GetEnumFromDescriptionAttribute(typeof(SignalType), sFrequency);

            // All actions stay disabled while the operation runs and are reset after the dialog
            // returns.
            m_GetBeaconTypeButton.IsEnabled = false;
            m_ImportButton.IsEnabled = false;
            m_DiscoverButton.IsEnabled = false;

            m_DiscoveryProgressWindow = new DiscoveryProgressWindow();
            // The bar fills over one two-way range time; if the presenter reports results sooner,
            // UpdateBeacons closes the dialog early.
            m_DiscoveryProgressWindow.TotalDiscoveryTimeSeconds = m_Presenter.GetOperatingRangeTwoWayRangeTimeSeconds();
            m_DiscoveryProgressWindow.Description = "Discovering " + sFrequency + " Beacons within " + m_dOperatingRangeMetres.ToString("F0") + " metres";
            // Making the tool window the owner keeps the dialog above it.
            m_DiscoveryProgressWindow.Owner = Window.GetWindow(this);

            // The dialog is shown only if the presenter accepts the request; if it does not, the
            // buttons are just reset below.
            if (m_Presenter.DiscoverBeacons())
            {
                // ShowDialog blocks until the window closes. It returns true when the bar
                // completes or UpdateBeacons sets DialogResult; otherwise the user closed the
                // dialog and the operation is cancelled.
                if (m_DiscoveryProgressWindow.ShowDialog() == true)
                {
                    // Cleared so that a later UpdateBeacons does not try to close a dialog that is
                    // already shut.
                    m_DiscoveryProgressWindow = null;

                    m_WpfBeaconDiscoveryTable.DeselectAllRows();
                    m_Log.LogUserTransaction("Beacon Discovery Tool : Discover completed normally");
                }
                else
                {
                    m_DiscoveryProgressWindow = null;

                    m_Presenter.CancelCurrentOperation();
                    m_Log.LogUserTransaction("Beacon Discovery Tool : Discover cancelled by user");
                }
            }

            // Identify and Import stay off until the user selects rows again.
            m_GetBeaconTypeButton.IsEnabled = false;
            m_ImportButton.IsEnabled = false;
            m_DiscoverButton.IsEnabled = true;
        }

        private void m_GetBeaconTypeButton_Click(object sender, System.EventArgs e)
        {
            m_Log.LogUserTransaction("Beacon Discovery Tool : Identify button clicked");

            m_Presenter.CurrentTransceiver = m_TransceiverComboBox.SelectedItem as ITransceiver;

            m_Presenter.CurrentSignalType = (SignalType)EnumSupport.GetEnumFromDescriptionAttribute(typeof(SignalType), m_FrequencyBandComboBox.SelectedItem as string);

            m_GetBeaconTypeButton.IsEnabled = false;
            m_ImportButton.IsEnabled = false;
            m_DiscoverButton.IsEnabled = false;

            // The presenter identifies beacons by row ID, so the IDs are collected from the
            // current selection.
            var listOfRows = m_WpfBeaconDiscoveryTable.GetSelectedRows();

            List<long> listOfBeaconIds = new List<long>();

            foreach (var dataRow in listOfRows)
            {
                long id = dataRow.ID;
                listOfBeaconIds.Add(id);
            }

            m_DiscoveryProgressWindow = new DiscoveryProgressWindow();
            // Allows one range time for each selected beacon plus one more; for example, a 2
            // second range time with 3 beacons gives 8 seconds, which the 0.5 second ticks fill at
            // 6.25 percent each, so the dialog closes on the 17th tick.
            m_DiscoveryProgressWindow.TotalDiscoveryTimeSeconds = m_Presenter.GetOperatingRangeTwoWayRangeTimeSeconds() * (listOfBeaconIds.Count + 1);
            m_DiscoveryProgressWindow.Description = "Identifying Type and UID of selected beacons...";
            m_DiscoveryProgressWindow.Owner = Window.GetWindow(this);

            // Unlike discovery, the result of IdentifyBeacons is not checked, so the dialog is
            // always shown.
            m_Presenter.IdentifyBeacons(listOfBeaconIds);

            if (m_DiscoveryProgressWindow.ShowDialog() == true)
            {
                m_DiscoveryProgressWindow = null;

                m_WpfBeaconDiscoveryTable.DeselectAllRows();
                m_Log.LogUserTransaction("Beacon Discovery Tool : Identify completed normally");
            }
            else
            {
                m_DiscoveryProgressWindow = null;

                m_Presenter.CancelCurrentOperation();
                m_Log.LogUserTransaction("Beacon Discovery Tool : Identify cancelled by user");
            }

            m_GetBeaconTypeButton.IsEnabled = false;
            m_ImportButton.IsEnabled = false;
            m_DiscoverButton.IsEnabled = true;
        }

        private void m_ImportButton_Click(object sender, System.EventArgs e)
        {
            m_Log.LogUserTransaction("Beacon Discovery Tool : Import button clicked");

            var listOfRows = m_WpfBeaconDiscoveryTable.GetSelectedRows();

            List<long> listOfBeaconIds = new List<long>();

            foreach (var dataRow in listOfRows)
            {
                listOfBeaconIds.Add(dataRow.ID);
            }

            // When ImportBeacons returns false, this is logged as a user cancel, and the tool
            // stays open with its selection unchanged.
            var bSuccess = m_Presenter.ImportBeacons(listOfBeaconIds);
            if (bSuccess)
            {
                m_Log.LogUserTransaction("Beacon Discovery Tool : Import completed normally");
                // On success the host window is closed first, and the view then detaches from the
                // presenter.
                Window oWindow = Window.GetWindow(this);
                if (oWindow != null)
                {
                    oWindow.Close();
                }

                DetachFromPresenter();
            }
            else
            {
                m_Log.LogUserTransaction("Beacon Discovery Tool : Import cancelled by user");
            }
        }
        private void m_CloseButton_Click(object sender, System.EventArgs e)
        {
            m_Log.LogUserTransaction("Beacon Discovery Tool : Close button clicked");

            // Closes and detaches in the same order as a successful import.
            Window oWindow = Window.GetWindow(this);
            if (oWindow != null)
            {
                oWindow.Close();
            }

            DetachFromPresenter();
        }

		#endregion

		#region Command button handlers...

		private void m_ClearButton_Click(object sender, System.EventArgs e)
        {
            m_Log.LogUserTransaction("Beacon Discovery Tool : Clear Table button clicked");

            m_WpfBeaconDiscoveryTable.DeselectAllRows();
            m_WpfMiniChart.Clear();
            m_WpfBeaconDiscoveryTable.Clear();

            // The presenter is null-checked only here, so the table and chart are cleared even
            // when there is no presenter.
            if (m_Presenter != null)
            {
                m_Presenter.ClearDiscoveredBeacons();
            }
        }

        #endregion

        #region IViewDiscovery...

        /// <summary>
        /// Queues the rebuild on the control's dispatcher at Render priority and returns at once,
        /// so the calling thread is not held up.
        /// </summary>
        public void UpdateBeacons(List<DiscoveredBeacon> listOfBeacons)
        {

            // We call from a different thread so we have to run on the correct thread.
            var dispatcher = Dispatcher;
            dispatcher.BeginInvoke(new System.Action< List <DiscoveredBeacon>>((e) =>
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        // Closing the dialog with DialogResult true makes
                                                                                        // the waiting ShowDialog in the button handler
                                                                                        // return true, so results that arrive early count as
                                                                                        // normal completion.
                                                                                        if (m_DiscoveryProgressWindow != null)
                                                                                        {
                                                                                            m_DiscoveryProgressWindow.DialogResult = true;
                                                                                            m_DiscoveryProgressWindow.Close();
                                                                                        }
                                                                                    }
                                                                                    catch 
                                                                                    {
                                                                                        // The progress window may already have been closed.
                                                                                    }

                                                                                    m_WpfMiniChart.Clear();                                                 // Remove existing beacon waypoints
                                                                                    m_WpfBeaconDiscoveryTable.Clear();                                      // Remove existing beacon rows

                                                                                    foreach (var discoveredBeacon in listOfBeacons)
                                                                                    {
                                                                                        // Map points are added only when the presenter can
                                                                                        // give positions, but every beacon still gets a
                                                                                        // table row.
                                                                                        if (m_Presenter.CanProvideBeaconPositionInformation)
                                                                                        {
                                                                                            // Jx and Jy are scaled by the boresight radius and
                                                                                            // by 1400: with the radius of 100 set on load and a
                                                                                            // Jx of 0.001, lateral is 100 times 0.001 times
                                                                                            // 1400, which is 140.
                                                                                            double lateral = m_WpfMiniChart.BoresightRadiusMetres * discoveredBeacon.Jx * 1400;
                                                                                            double along = m_WpfMiniChart.BoresightRadiusMetres * discoveredBeacon.Jy * 1400;
                                                                                            // Each chart item is keyed by the beacon's handle
                                                                                            // and labelled with its address padded to four
                                                                                            // digits, so 12 becomes 0012.
                                                                                            m_WpfMiniChart.AddMobileBeacon(discoveredBeacon.Handle, discoveredBeacon.Address.ToString("0000"), new Point(lateral, along));
                                                                                        }

                                                                                        m_WpfBeaconDiscoveryTable.AddBeacon(discoveredBeacon);
                                                                                    }

                                                                                    // Highlight any SLTs as they are deaf usbl beacons so cannot be used just sitting listening.
                                                                                    foreach (var dataRow in m_WpfBeaconDiscoveryTable.GetDataRows())
                                                                                    {
                                                                                        // The check compares the BeaconType cell text
                                                                                        // exactly with SLT, across every row the table now
                                                                                        // holds.
                                                                                        if (dataRow.GetCell(ColumnIdentifiers.BeaconType).DataCellData.Data.ToString() == "SLT")
                                                                                        {
                                                                                            dataRow.RowState = RowState.XpndrIncompat;
                                                                                        }
                                                                                    }

                                                                                    // Zooms to fit only when points were drawn on the
                                                                                    // map.
                                                                                    if (m_Presenter.CanProvideBeaconPositionInformation)
                                                                                    {
                                                                                        m_WpfMiniChart.ZoomToFit();
                                                                                    }
                                                                                    // The new rows start unselected.
                                                                                    m_WpfBeaconDiscoveryTable.DeselectAllRows();
                                                                                }), System.Windows.Threading.DispatcherPriority.Render, listOfBeacons);

        }

        public bool ShowMessageSync(string sMsg, bool bShowOKCancel)
        {
            // Shows the message box straight away on the calling thread and returns its result;
            // the OK-Cancel style is used only when bShowOKCancel is true.
            WpfMessageBoxStyle eMessageBoxStyle = (bShowOKCancel) ? WpfMessageBoxStyle.OKCancel : WpfMessageBoxStyle.OKOnly;
            return (WpfMessage.ShowDialog(sMsg, eMessageBoxStyle, Window.GetWindow(this), true));
        }

        public bool ShowMessageAsync(string sMsg, bool bShowOKCancel)
        {
            bool bReturn = false;

            // We call from a different thread so we have to run on the correct thread.
            var dispatcher = Dispatcher;
            // Invoke runs the message box on the UI thread and waits for it to close, so the
            // user's answer is what this returns.
            dispatcher.Invoke(new Action<string>((e) =>
                                    {
                                        WpfMessageBoxStyle eMessageBoxStyle = (bShowOKCancel) ? WpfMessageBoxStyle.OKCancel : WpfMessageBoxStyle.OKOnly;
                                        bReturn = WpfMessage.ShowDialog(sMsg, eMessageBoxStyle, Window.GetWindow(this), true);
                                    }),
                    System.Windows.Threading.DispatcherPriority.Render, sMsg);
            return bReturn;
        }

        #endregion

    }
}
