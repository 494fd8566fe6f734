/*
 * Fills and maintains a table with one row per communication channel of each configured device: a
 * data-port row whose ID is the device UID value, and a trigger-port row whose ID is that value
 * plus one. Initialize must supply the frame manager, device provider, UI host and log before the
 * window loads, because the Loaded handler builds the rows and then subscribes to device removal,
 * property, frame-name and frame-parent events, which Unloaded releases again. Those events arrive
 * in batches, and each item is queued to the dispatcher, where it adds, removes or refreshes rows.
 * Live traffic from each device is written into its row as hex or cleaned text. Selection, the row
 * buttons, Apply, Undo, Add and Delete all act on rows, turning row IDs back into devices by the
 * same plus-one rule.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Ixmebex.Helpers;
using Ixmebex.INS.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.WpfControls;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.SystemManager;
using Ixmebex.Communication;
using Ixmebex.CommsPortUI;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Interaction logic for CommsPortWindow.xaml
    /// </summary>
    public partial class CommsPortWindow : BaseWindow
    {
        #region Members

        /// <summary>
        /// Frame hierarchy used for device names, parent and child links, and deletion. It is
        /// assigned only by Initialize, so it is null until then.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;
        /// <summary>
        /// Source of devices, their comms interfaces and port settings, and of the add, remove and
        /// property events. It is also assigned only by Initialize.
        /// </summary>
        private IDeviceProvider m_DeviceProvider;
        /// <summary>
        /// Receives a line for each user button action. It is passed on to the table and to the Add
        /// Device window.
        /// </summary>
        private IUserTransactionLog m_UserTransactionLog;
        /// <summary>
        /// Opens the beacon table, the output telegram table, the job editor and the comms viewer
        /// when a row button is pressed.
        /// </summary>
        private IMainUIHost m_MainUIHost;

        private static WpfShaderEffectLibrary.Invert m_InvertFilter = new WpfShaderEffectLibrary.Invert();

        #endregion

        #region Constructor

        /// ************************************************************************
        // <summary>
        // Constructor.
        // </summary>
        /// ************************************************************************
        public CommsPortWindow()
        {
            // Must run before the try block, because the named table and buttons used below exist
            // only after the XAML has been loaded.
            InitializeComponent();	

            try
            {
                m_eAutoCloseCondition = AutoCloseWindowCondition.NoTimeout;
               
                // Rows are built in Loaded rather than here because the managers arrive later
                // through Initialize, so the constructor has no access to them yet.
                this.Loaded += CommsPortWindow_Loaded;
                // Unloaded undoes every subscription made in Loaded, including the per-device
                // traffic subscriptions.
                this.Unloaded += CommsPortWindow_Unloaded;

                // Set the title bar of the window.
                ProductType = ProductSettings.GetProductName();

                // Fixed dialogue.  Removing minimize and maximize buttons
                HideMaximizeButton = true;
                HideMinimizeButton = true;

                // *** Comms Port table. ***
                m_CommsTable.DataRowStateSelectionChangedEvent += m_CommsTable_DataRowStateSelectionChangedEvent;
                // Raised by the Edit and ViewComms cell buttons. The handler resolves the row to
                // its device before acting.
                m_CommsTable.ButtonPressedEvent += m_CommsTable_ButtonPressedEvent;
                // Any cell change re-evaluates whether Apply and Undo should be enabled.
                m_CommsTable.CellStateChangedEvent += m_CommsTable_CellStateChangedEvent;

                // These two callbacks supply the choices of the Baud combo box and the Port menu
                // when a cell is opened, so each list reflects the current row.
                m_CommsTable.GeneralComboBoxEnumerationEvent += m_CommsTable_GeneralComboBoxEnumerationEvent;
                m_CommsTable.GeneralMenuEnumerationEvent += m_CommsTable_GeneralMenuEnumerationEvent;

                // Delete becomes enabled only through a row selection, and Apply and Undo only
                // through a modified cell.
                m_DeleteDeviceButton.IsEnabled = false;
                m_ApplyChangesButton.IsEnabled = false;
                m_UndoChangesButton.IsEnabled = false;
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so construction always completes, possibly
                // with some handlers not attached.
                WindowsEvent.Log(e);
            }
        }

        /// ************************************************************************
        /// <summary>
        /// Window has loaded 
        /// </summary>
        /// ************************************************************************
        void CommsPortWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters. The table gets the managers first, rows are then built from the
            // current device list, and only then are change events subscribed. If Initialize was
            // never called, these fields are null and this handler throws.
            m_CommsTable.Initialize(m_ReferenceFrameManager, m_DeviceProvider, m_UserTransactionLog);
            PopulateTable();
            Subscribe();
        }

        /// ************************************************************************
        /// <summary>
        /// Window has unLoaded 
        /// </summary>
        /// ************************************************************************
        void CommsPortWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // Releases the frame, provider and device traffic subscriptions, so the providers stop
            // calling into this window.
            UnSubscribe();
        }

        /// ************************************************************************
        /// <summary>
        /// PopulateTable. Initialize the table.
        /// </summary>
        /// ************************************************************************
        private void PopulateTable()
        {
            try
            {
                // Each device may contribute zero, one or two rows. Try_AddDeviceToTable skips
                // duplicates and devices without comms interfaces.
                foreach (IDevice device in m_DeviceProvider.GetDeviceList())
                {
                    Try_AddDeviceToTable(device.UID);
                }

                // Sorting by the Port column happens once, after all rows exist, so rows are
                // grouped by their attached port.
                m_CommsTable.SortOnField("Port");
            }
            catch (Exception e)
            {
                // An exception ends the loop, and rows added before it stay in the table.
                WindowsEvent.Log(e);
            }
        }

        /// ************************************************************************
        /// <summary>
        /// Check if this device has a hardware child object like "TransceiverDeviceUID".
        /// If it does, return that UID.
        /// </summary>
        /// ************************************************************************
        private DeviceUID GetUltimateChildObjectUID(DeviceUID deviceUID)
        {
            // Defaults to the device itself. This is the result for every type other than INS and
            // ScoutAHRS, and for those two types when no transceiver child exists.
            DeviceUID uidToCheck = deviceUID;

            if ((deviceUID is INSDeviceUID) ||
                (deviceUID is ScoutAHRSDeviceUID))
            {
                // A device with no frame keeps its own UID.
                IReferenceFrame parentRF = m_ReferenceFrameManager.GetReferenceFrame(deviceUID);

                if (parentRF != null)
                {
                    foreach (ReferenceFrameUID childUID in parentRF.GetChildren())
                    {
                        // Only the first TransceiverDeviceUID among the children is taken, and the
                        // loop stops there.
                        if (childUID is TransceiverDeviceUID)
                        {
                            uidToCheck = childUID as DeviceUID;
                            break;
                        }
                    }
                }
            }

            return uidToCheck;
        }

        /// ************************************************************************
        /// <summary>
        /// GetUltimateParent.
        /// </summary>
        /// ************************************************************************
        private ReferenceFrameUID GetUltimateParentVehicleUID(DeviceUID device)
        {
            // A null result means the device is not under a vehicle. GetDeploymentInfo then shows
            // the device as Mobile or System.
            ReferenceFrameUID parentUIDToReturn = null;

            IReferenceFrame parentRF = m_ReferenceFrameManager.GetReferenceFrame(device);

            // Get the parent
            //****************
            if (parentRF != null)
            {
                ReferenceFrameUID parentUID = parentRF.GetParentUID();

                if (parentUID != null)
                {
                    // A direct vehicle parent is returned as is. Any other direct parent, such as
                    // an array, gives null unless the device is a transceiver.
                    if (parentUID is VehicleReferenceFrameUID)
                    {
                        parentUIDToReturn = parentUID;
                    }
                    else if (device is TransceiverDeviceUID) // .... It might be linked to an INS/Scout
                    {
                        // For a transceiver whose parent is an INS or ScoutAHRS, the grandparent
                        // is returned whatever its type, so it may be a vehicle, an array or
                        // another frame.
                        if ((parentUID is INSDeviceUID) ||
                            (parentUID is ScoutAHRSDeviceUID))
                        {
                            // If the INS or ScoutAHRS parent has no frame, the result stays null.
                            IReferenceFrame iParentRF = m_ReferenceFrameManager.GetReferenceFrame(parentUID);

                            if (iParentRF != null)
                            {
                                // "ScoutOrOrca" 
                                parentUIDToReturn = iParentRF.GetParentUID();
                            }
                        }
                    }
                }
            }

            return parentUIDToReturn;
        }

        /// ************************************************************************
        /// <summary>
        /// DeviceAlreadyExistsInTable.
        /// </summary>
        /// ************************************************************************
        private bool DeviceAlreadyExistsInTable(long nID)
        {
            // Scans all rows without an early exit and is true when any row ID equals nID. Callers
            // pass the UID value for the data row and value + 1 for the trigger row.
            bool bAlreadyExists = false;

            foreach (DataRowState drs in m_CommsTable.GetDataRows())
            {
                if (drs.ID == nID)
                {
                    bAlreadyExists = true;
                }
            }

            return bAlreadyExists;
        }

        /// ************************************************************************
        /// <summary>
        /// Try_AddDeviceToTable.
        /// </summary>
        /// ************************************************************************
        private bool Try_AddDeviceToTable(DeviceUID deviceUID)
        {
            // Stays false unless at least one of the data or trigger rows is added.
            bool bSuccess = false;


            // NO not this one
            if (deviceUID is NavControllerDeviceUID)
            {
                // NavController devices never get rows.
                return false;
            }

            // The check looks only at the data-row ID, so a second call for a device that already
            // has a data row adds nothing.
            if (DeviceAlreadyExistsInTable(deviceUID.Value))
            {
                return false;
            }

            // A UID the provider no longer knows yields no rows and a false result.
            IDevice device = m_DeviceProvider.GetDevice(deviceUID);

            // Find some sensible device to display with this PortUID.
            if (device != null)
            {
                // Each port allocation is queried separately. A null interface means the device
                // has no such channel, and no row is made for it.
                ICommunicationDevice dataChannelComms = device.GetCommsInterface(PortAllocation.Primary);
                ICommunicationDevice triggerChannelComms = device.GetCommsInterface(PortAllocation.Secondary);

                string sDeviceName;
                string sDeviceToolTip;
                BitmapImage deviceImage = null;

                string sParentName;
                string sParentToolTip;
                BitmapImage parentImage = null;

                // Get the Deployment info.  (What has this device beeen attached too?)
                GetDeploymentInfo(deviceUID, out deviceImage, out sDeviceName, out sDeviceToolTip, out parentImage, out sParentName, out sParentToolTip);

                // The data row comes first. Its ID is the raw UID value, the trigger row below
                // uses value + 1, and every lookup elsewhere relies on that pairing. For example,
                // device 500 owns rows 500 and 501.
                if (dataChannelComms != null)
                {
                    string sCommDevice;
                    string sBaudRate;
                    string sCommsPortToolTip;

                    // Get the strings that we are going to use to populate the table.
                    //**************************************************************    
                    GetCommsPortAndBaudRate(dataChannelComms, out sCommDevice, out sBaudRate, out sCommsPortToolTip);

                    // The last argument is true here and false for the trigger row, so the two
                    // rows of one device can show different protocol texts.
                    string communicationDataProtocol = Protocol.GetProtocolFromDeviceType(device.DeviceType, ProductSettings.IsRanger2MiniOrMicro(), true);

                    // I need a row ID that's going to be unique for every row - bit of a hack.
                    long nID = deviceUID.Value;

                    // This is the DATA COMMS.
                    m_CommsTable.AddItem(nID, deviceUID, sCommDevice, sCommsPortToolTip, sBaudRate,
                                            deviceImage, sDeviceToolTip, sDeviceName, communicationDataProtocol,
                                            parentImage, sParentName, sParentToolTip, PortAllocation.Primary);

                    //
                    // Some additional changes for simplicity ?
                    //**************************************************************    
                    DataCellState baudCell = m_CommsTable.GetCell(nID, "Baud");
                    // Cells are fetched back by row ID and column name right after AddItem, so
                    // their visibility and editability can be adjusted.
                    DataCellState commsPortCell = m_CommsTable.GetCell(nID, "Port");

                    // Network ports have no baud rate, so the Baud cell is hidden, while serial
                    // ports show it. GetCommsPortAndBaudRate has already replaced a network name
                    // with "UDP".
                    if (sCommDevice.Contains("UDP") || (sCommDevice.Contains(EthernetHelpers.s__NetAddressPrefix)))
                    {
                        baudCell.IsVisible = false;
                    }
                    else
                    {
                        baudCell.IsVisible = true;
                    }

                    // Also specifically for an SNTP device disable the port selection.
                    if (device.DeviceType == typeof(SNTP))
                    {
                        // Only the data row of an SNTP device has its Port cell disabled, so its
                        // port cannot be reassigned from this table.
                        commsPortCell.IsEnabled = false;
                    }

                    // In the case of my table, I want to know if a device that I am displaying has received data.
                    device.SubscribeTo_DeviceCommunications(RxCommsForDevice, 0);

                    // The traffic handler is registered only in this branch, when a data row is
                    // added. RemoveDeviceFromTable and UnSubscribe release it again.
                    bSuccess = true;
                }

                // The trigger row is independent of the data row, so a device with only a trigger
                // interface gets just this row.
                if (triggerChannelComms != null)
                {
                    string sTriggerCommDevice;
                    string sTriggerBaudRate;
                    string sTriggerCommsPortToolTip;

                    // Get the strings that we are going to use to populate the table.
                    //**************************************************************    
                    GetCommsPortAndBaudRate(triggerChannelComms, out sTriggerCommDevice, out sTriggerBaudRate, out sTriggerCommsPortToolTip);

                    // Same protocol lookup with false as the last argument, giving the
                    // trigger-channel protocol text.
                    string communicationTriggerProtocol = Protocol.GetProtocolFromDeviceType(device.DeviceType, ProductSettings.IsRanger2MiniOrMicro(), false);

                    // Trick for second UID
                    long nID = deviceUID.Value + 1;

                    // This is the TRIGGER COMMS.
                    m_CommsTable.AddItem(nID, deviceUID, sTriggerCommDevice, 
                                            sTriggerCommsPortToolTip,
                                            sTriggerBaudRate,
                                            deviceImage, sDeviceToolTip, sDeviceName, communicationTriggerProtocol,
                                            parentImage, sParentName, sParentToolTip, PortAllocation.Secondary);

                    // Baud Rate is not valid for TRIGGER channel.  We assume the same baud rate as the data channel
                    m_CommsTable.GetCell(nID, "Baud").IsVisible = false;

                    // The Baud cell of a trigger row is hidden regardless of port type, so at
                    // creation it never offers a baud choice.
                    bSuccess = true;
                }
            }

            // True if either row was added. Callers use the result to decide whether to re-frame
            // and re-sort the table.
            return bSuccess;
        }

        /// ************************************************************************
        /// <summary>
        /// GetStringsToUseToPopulateTable.
        /// </summary>
        /// ************************************************************************
        private void GetCommsPortAndBaudRate(ICommunicationDevice iCommsDevice,
                                             out string sCommsPort, out string sBaudRate, out string sCommsPortToolTip)
        {
            // A null interface gives empty port and baud texts plus a warning tooltip, so all
            // three out strings are always assigned.
            if (iCommsDevice != null)
            {
                // This seems to return back what I want to see on the table.
                sCommsPort = iCommsDevice.GetName();

                // A name containing "UDP" or the Ethernet address prefix is treated as a network
                // port and displayed as plain "UDP". Any other name is displayed unchanged as a
                // serial port.
                if (sCommsPort.Contains("UDP") || (sCommsPort.Contains(EthernetHelpers.s__NetAddressPrefix)))
                {
                    // Simple formatting for this.
                    sCommsPort = "UDP";

                    // The empty baud text later makes the Baud combo offer only a blank choice,
                    // and the "UDP" port text makes the Port menu offer only UDP.
                    sBaudRate = "";
                    sCommsPortToolTip = "To change UDP settings for this device, press the Edit button.";
                }
                else
                {
                    // It's a serial port.  
                    sCommsPortToolTip = "To change Data/Stop/Parity bits for this device, press the Edit button.";
                    // For a serial port, the baud text is the interface's current BaudRate in
                    // decimal, so 9600 becomes "9600".
                    sBaudRate = iCommsDevice.BaudRate.ToString();
                }
            }
            else
            {
                // The empty port text later makes the Port menu offer a single blank entry.
                sCommsPort = "";
                sBaudRate = "";
                sCommsPortToolTip = "A problem occurred with your communications ports";
            }
        }

        /// ************************************************************************
        /// <summary>
        /// RemoveDeviceFromTable.
        /// </summary>
        /// ************************************************************************
        private bool RemoveDeviceFromTable(DeviceUID deviceUID)
        {
            bool bSuccess = false;

            // Both possible rows are tried: the data row at the UID value and the trigger row at
            // value + 1. Either one may be absent.
            if (DeviceAlreadyExistsInTable(deviceUID.Value))
            {
                // Remove the ROW from the table.
                m_CommsTable.RemoveItem(deviceUID.Value);
                bSuccess = true;
            }

            // Try removing the 2nd part of the row
            if (DeviceAlreadyExistsInTable(deviceUID.Value + 1))
            {
                // Remove the ROW from the table.
                m_CommsTable.RemoveItem(deviceUID.Value + 1);
                bSuccess = true;
            }


            // The traffic subscription is released whether or not any row existed, but only if the
            // provider still returns the device.
            IDevice device = m_DeviceProvider.GetDevice(deviceUID);

            if (device != null)
            {
                device.UnSubscribeTo_DeviceCommunications(RxCommsForDevice);
            }

            // True when at least one row was removed. Callers then re-frame and re-sort the table.
            return bSuccess;
        }

        #endregion

        #region Initialize, Subscribe & UnSubScribe.

        /// ************************************************************************
        /// <summary>
        /// Initialize Class.
        /// </summary>
        /// ************************************************************************
        public void Initialize(IReferenceFrameManager rfm, IDeviceProvider dm, IMainUIHost imuih, IUserTransactionLog iLog) 
        {
            // Must be called before the window is shown, because Loaded and all the handlers read
            // these fields directly.
            m_ReferenceFrameManager = rfm;
            m_DeviceProvider = dm;
            m_MainUIHost = imuih;
            m_UserTransactionLog = iLog;
        }

        /// ************************************************************************
        /// <summary>
        /// Subscribe.
        /// </summary>
        /// ************************************************************************
        private void Subscribe()
        {
            // ------ EVENT SUBSCRIPTION -------
            m_DeviceProvider.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler, 0);
            // Property events cover both newly added devices and beacons that have lost their
            // comms.
            m_DeviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0);
            // Frame changes refresh names, and parent changes refresh the Location column.
            m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            m_ReferenceFrameManager.SubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler, 0);
        }

        /// ************************************************************************
        /// <summary>
        /// UnSubscribe.
        /// </summary>
        /// ************************************************************************
        public override void UnSubscribe()
        {
            // ------ EVENT UNSUBSCRIPTION -------
            m_DeviceProvider.UnSubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler);
            m_DeviceProvider.UnSubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler);
            m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler);

            // Unsubscribe from IDevices that we were holding a pointer to.
            foreach (DataRowState drs in m_CommsTable.GetDataRows())
            {
                // Both rows of a device resolve to the same device, so that device is unsubscribed
                // once per row.
                DeviceUID deviceUID = GetActualDeviceUIDFromRowID(drs.ID);

                IDevice device = m_DeviceProvider.GetDevice(deviceUID);

                if (device != null)
                {
                    device.UnSubscribeTo_DeviceCommunications(RxCommsForDevice);
                }
            }
        }
        #endregion

        #region Event Handlers

        /// ************************************************************************
        /// <summary>
        /// OnDeviceInstanceRemoved.  A device has been deleted from the configuration.
        /// </summary>
        /// ************************************************************************
        public void DeviceInstanceRemovedHandler(object sender, IList<EventArgs> eaList)
        {
            // Events arrive as a batch, possibly off the UI thread. Each one is queued to the
            // dispatcher separately, because the table may only be touched on the UI thread.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // The sender and the event are passed as invoke arguments, so the lambda works
                    // on its own parameters. The catch only covers queuing; an exception inside
                    // the lambda surfaces later on the dispatcher.
                    Dispatcher.BeginInvoke(new Action<object, EventArgs>((s, e) =>
                    {
                        DeviceInstanceRemovedEventArgs diraOut = e as DeviceInstanceRemovedEventArgs;

                        // Re-framing and re-sorting happen only when a row was actually removed.
                        if (RemoveDeviceFromTable(diraOut.UID))
                        {
                            m_CommsTable.ReFrameAndReSortData();
                        }
                    }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }   
        }

        /// ************************************************************************
        /// <summary>
        /// DevicePropertyChangedHandler. A device property has changed, let's see if it's interesting
        /// </summary>
        /// ************************************************************************
        public void DevicePropertyChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                     // Marshalled to the UI thread one event at a time, at Render priority, in the
                     // same way as DeviceInstanceRemovedHandler.
                     Dispatcher.BeginInvoke(new Action<object, EventArgs>((s, e) =>
                       {    
                            DevicePropertyUpdateEventArgs dpeaOut = e as DevicePropertyUpdateEventArgs;

                            // Events without a device UID are ignored.
                            if (dpeaOut.UpdatedDeviceUID != null)
                            {                               
                                IDevice device = m_DeviceProvider.GetDevice(dpeaOut.UpdatedDeviceUID);

                                // Make sure it has a comms interface.
                                if (device != null && device.DeviceType != null)
                                {
                                    // Only the data-port interface decides both the added case and
                                    // the removed case below.
                                    ICommunicationDevice commsInterface = device.GetCommsInterface(PortAllocation.Primary);

                                    // A null property list marks a newly added device. A non-null
                                    // list marks a change to an existing device.
                                    if (dpeaOut.UpdatedDeviceProperties == null)
                                    {
                                        // It has been ADDED, if it has Comms.
                                        if (commsInterface != null)
                                        {
                                            // Try_AddDeviceToTable returns false for a device that
                                            // is already shown, so repeated add events do not
                                            // duplicate rows.
                                            if (Try_AddDeviceToTable(dpeaOut.UpdatedDeviceUID))
                                            {
                                                m_CommsTable.ReFrameAndReSortData();
                                            }

                                            // Runs even when no row was added, so existing rows
                                            // pick up the device's current port and baud settings.
                                            Try_UpdatePortAndBaudRateInTable(dpeaOut.UpdatedDeviceUID);
                                        }
                                    }
                                    else
                                    {
                                        // A Beacon has no comms.  It's been deleted.  Remove it from the table.
                                        if (((dpeaOut.UpdatedDeviceUID is BeaconDeviceUID) == true) && (commsInterface == null))
                                        {
                                            // Only beacons are removed on a property change, and
                                            // only once their data interface is gone. Other
                                            // devices leave the table through
                                            // DeviceInstanceRemovedHandler.
                                            if (RemoveDeviceFromTable(dpeaOut.UpdatedDeviceUID))
                                            {
                                                m_CommsTable.ReFrameAndReSortData();
                                            }
                                        }
                                    }
                                }
                            }
                        }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        /// ************************************************************************
        /// <summary>
        /// Try_UpdatePortAndBaudRateInTable.
        /// </summary>
        /// ************************************************************************
        private void Try_UpdatePortAndBaudRateInTable(DeviceUID updatedDeviceUID)
        {
            // Every row is checked because one device can own two rows, one per port allocation.
            foreach (DataRowState drs in m_CommsTable.GetDataRows())
            {
                DeviceUID deviceUIDFromRow = GetActualDeviceUIDFromRowID(drs.ID);

                // Each row ID is resolved back to its device by the plus-one rule and compared to
                // the updated UID with ==.
                if (deviceUIDFromRow == updatedDeviceUID)
                {
                    // The row Tag is read as its PortAllocation. This chooses both the settings to
                    // fetch and the row ID to update.
                    PortAllocation portAlloc = (PortAllocation)drs.Tag;

                    // Settings come from the provider, not from the device object. Null settings
                    // give empty texts and the warning tooltip.
                    ICommunicationDevice commsDevice = m_DeviceProvider.GetDataPortSettings(updatedDeviceUID, portAlloc);

                    string sCommDevice;
                    string sBaudRate;
                    string sCommsPortToolTip;

                    GetCommsPortAndBaudRate(commsDevice,
                                            out sCommDevice, out sBaudRate, out sCommsPortToolTip);

                    // For device 500, a DataPort row refreshes row 500 and a TriggerPort row
                    // refreshes row 501.
                    long nID = portAlloc == PortAllocation.Primary ? updatedDeviceUID.Value : updatedDeviceUID.Value + 1;

                    DataCellState cellPort = m_CommsTable.GetCell(nID, "Port");
                    DataCellState cellBaud = m_CommsTable.GetCell(nID, "Baud");

                    // NO MODIFICATION STATES
                    cellPort.SetData(sCommDevice, ModificationState.NoModification, sCommsPortToolTip);
                    // Both cells are written as NoModification. Apply only collects UserModified
                    // cells, so these refreshed values are never sent back as user edits.
                    cellBaud.SetData(sBaudRate, ModificationState.NoModification);

                    // Selectively show and hide.
                    if (sCommDevice.Contains("UDP"))
                    {
                        // Testing for "UDP" alone is enough here, because GetCommsPortAndBaudRate
                        // has already turned network names into "UDP".
                        cellBaud.IsVisible = false;
                    }
                    else
                    {
                        cellBaud.IsVisible = true;
                    }
                }
            }
        }

        /// ************************************************************************
        /// <summary>
        /// ReferenceFrameChangedHandler. A device's name has changed on the boot frame (left-hand-side)
        /// </summary>
        /// ************************************************************************
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                // background thread to UI Thread marshalling here...
                try
                {
                    // Marshalled to the UI thread in the same way as the other handlers.
                    Dispatcher.BeginInvoke(new Action<object, EventArgs>((s, e) =>
                    {
                        ReferenceFrameChangedEventArgs eWritableData = e as ReferenceFrameChangedEventArgs;

                        // The lookup uses only the row whose ID equals the UID value, which is the
                        // data row.
                        long nID = eWritableData.UID.Value;

                        var editedRF = m_ReferenceFrameManager.GetReferenceFrame(eWritableData.UID);

                        // Frames that are already gone from the manager are ignored.
                        if (editedRF == null)
                        {
                            return;
                        }

                        // Name changed
                        if (((long)eWritableData.ModifiedField & 1L) != 0)
                        {
                            // Reached when bit 0 of ModifiedField is set, which this handler
                            // treats as a name change; other modified fields are ignored. The cell
                            // is null when the frame has no row, for example a vehicle, and then
                            // nothing is written.
                            DataCellState dataCells = m_CommsTable.GetCell(nID, "Name");

                            if (dataCells != null && eWritableData.UID is DeviceUID)
                            {
                                DeviceUID UIDToCheckForDeployment = eWritableData.UID as DeviceUID;
 
                                BitmapImage deviceImage = null;
                                string sDeviceName = string.Empty;

                                BitmapImage parentImage = null;
                                string sParentName = string.Empty;

                                string sDeviceToolTip = string.Empty;
                                string sParentToolTip = string.Empty;

                                // Name and image are rebuilt through GetDeploymentInfo so they
                                // match how the row was first built, including the rule that an
                                // INS or ScoutAHRS row takes its transceiver's name.
                                GetDeploymentInfo(UIDToCheckForDeployment, out deviceImage, out sDeviceName, out sDeviceToolTip, out parentImage, out sParentName, out sParentToolTip);

                                dataCells.SetData(sDeviceName, ModificationState.NoModification, sDeviceToolTip);
                                dataCells.SetBitmapImage(deviceImage, BitmapField.Right, ModificationState.NoModification, sDeviceToolTip);
                            }
                        }

                    }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        /// ************************************************************************
        /// <summary>
        /// ReferenceFrameParentChangedHandler.  The relationship between two devices has changed.
        /// </summary>
        /// ************************************************************************
        public void ReferenceFrameParentChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    Dispatcher.BeginInvoke(new Action<object, EventArgs>((s, e) =>
                    {
                            ReferenceFrameParentChangedEventArgs eWritableData = e as ReferenceFrameParentChangedEventArgs;

                            // The child's UID value locates its data row. The Location column
                            // shows what the device is attached to.
                            long nID = eWritableData.ChildUID.Value;

                            DataCellState dataCells = m_CommsTable.GetCell(nID, "Location");

                            // Non-device frames and frames without a row are skipped.
                            if (dataCells != null && eWritableData.ChildUID is DeviceUID)
                            {
                                DeviceUID UIDToCheckForDeployment = eWritableData.ChildUID as DeviceUID;

                                BitmapImage deviceImage = null;
                                string sDeviceName = string.Empty;

                                BitmapImage parentImage = null;
                                string sParentName = string.Empty;

                                string sDeviceToolTip = string.Empty;
                                string sParentToolTip = string.Empty;

                                // All deployment info is recomputed, but only the parent part is
                                // written back to the row.
                                GetDeploymentInfo(UIDToCheckForDeployment, out deviceImage, out sDeviceName, out sDeviceToolTip, out parentImage, out sParentName, out sParentToolTip);

                                dataCells.SetData(sParentName, ModificationState.NoModification, sParentToolTip);
                                dataCells.SetBitmapImage(parentImage, BitmapField.Right, ModificationState.NoModification, sParentToolTip);
                            }
                    }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        /// ************************************************************************
        /// <summary>
        /// GetDeploymentInfo - What is this device currently attached to.
        /// </summary>
        /// ************************************************************************
        private void GetDeploymentInfo(DeviceUID deviceUID,
                                        out BitmapImage deviceImage, out string sDeviceName, out string sDeviceToolTip,
                                        out BitmapImage parentImage, out string sParentName, out string sParentToolTip)
        {
            try
            {
                // Get the Child Device if it has one.  such as INS ....Transceiver.
                //********************************************************************
                DeviceUID childDeviceUID = GetUltimateChildObjectUID(deviceUID);

                // The displayed name comes from the child transceiver's frame when one exists. The
                // image and the parent are still based on the device itself.
                IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(childDeviceUID);

                // What device type is this
                IDevice deviceObject = m_DeviceProvider.GetDevice(deviceUID);

                // By default
                deviceImage = GeneralUIHelpers.GetWpfImageForReferenceFrameUID(deviceUID);

                // Now see if it's in a reference frame
                //***************************************
                if (refFrame != null)
                {
                    // The device name and its tooltip are both the frame's name.
                    sDeviceName = refFrame.GetName();
                    sDeviceToolTip = sDeviceName;

                    // Scout Or INS bit
                    ReferenceFrameUID vehicleUID = GetUltimateParentVehicleUID(deviceUID);

                    // A non-null result is either a vehicle or, through a transceiver's INS or
                    // ScoutAHRS parent, whatever frame lies above that parent.
                    if (vehicleUID != null)
                    {
                        IReferenceFrame parentFrame = m_ReferenceFrameManager.GetReferenceFrame(vehicleUID);

                        // For a vehicle, the parent column shows the vehicle frame's name and
                        // image.
                        if (vehicleUID is VehicleReferenceFrameUID)
                        {
                            sParentName = parentFrame.GetName();
                            parentImage = GeneralUIHelpers.GetWpfImageForReferenceFrameUID(vehicleUID);
                            sParentToolTip = sDeviceName + " is attached to " + sParentName;
                        }
                        else if (vehicleUID is ArrayReferenceFrameUID)
                        {
                            // Arrays are shown with the fixed word "Array", not the array frame's
                            // name.
                            sParentName = "Array";
                            parentImage = GeneralUIHelpers.GetWpfImageForReferenceFrameUID(vehicleUID);
                            sParentToolTip = sDeviceName + " is in an Array ";
                        }
                        else
                        {
                            // Any other frame type is shown with the unknown image and "???".
                            parentImage = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.Unknown_16);
                            sParentName = "???";
                            sParentToolTip = "???";
                        }
                    }
                    else
                    {
                        // vehicleUID is always null in this branch. A beacon is shown as Mobile,
                        // and every other device as a System device.
                        if (vehicleUID == null && (deviceUID is BeaconDeviceUID))
                        {
                            parentImage = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.Unknown_16);
                            sParentName = "Mobile";
                            sParentToolTip = sDeviceName + " is Mobile";
                        }
                        else
                        {
                            sParentName = "System";
                            sParentToolTip = "System Device";
                            parentImage = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.SystemDevice_16);
                        }
                    }
                }
                else
                {
                    // When there is no frame at all, the device is shown as a System device. Its
                    // name comes from the device object, or stays blank if the provider no longer
                    // has the device.
                    sParentName = "System";

                    // This is the device
                    if (deviceObject != null)
                    {
                        sDeviceName = deviceObject.Name;
                        sDeviceToolTip = sDeviceName;
                    }
                    else
                    {
                        sDeviceName = string.Empty;
                        sDeviceToolTip = string.Empty;
                    }

                    sParentToolTip = "System Device";
                    parentImage = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.SystemDevice_16);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);

                // Fallback values for any failure, because every out parameter must still be
                // assigned. The device name becomes "????".
                sDeviceName = "????";
                sDeviceToolTip = string.Empty;
                sParentName = "System";
                sParentToolTip = "System Device";
                parentImage = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.SystemDevice_16);
                deviceImage = GeneralUIHelpers.GetWpfImageForReferenceFrameUID(deviceUID);
            }
        }

        #endregion

        #region Receive Data from IDevice (Cross thread)

        // Here we subscribe to the Device.  
        /// **********************************************************************
        /// <summary>
        /// RxCommsForDevice.  Shows the data sent to or received from a device 
        ///                    in that device's row of the table.
        /// </summary>
        /// **********************************************************************
        public void RxCommsForDevice(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Each traffic event is queued to the UI thread, so a burst of traffic becomes
                    // a burst of table updates at Render priority.
                    Dispatcher.BeginInvoke(new Action<object, EventArgs>((s, e) =>
                    {
                        // Events of any other type are ignored.
                        DeviceCommunicationEventArgs eventArgs = e as DeviceCommunicationEventArgs;

                        if (eventArgs != null)
                        {
                            DeviceUID uid = eventArgs.UID;
                            // A null payload is ignored.
                            DataComms[] data = eventArgs.GetDataPayload();

                            if (data != null)
                            {
                                // So, over the top to get the row that this came in on.
                                DataCellState dataRowProtocolCell = m_CommsTable.GetCell(uid.Value, "Protocol");

                                // The Protocol cell of the row whose ID equals the UID value, the
                                // data row, decides how the payload is shown. A device without
                                // that row shows nothing.
                                if (dataRowProtocolCell != null)
                                {
                                    // The protocol text is compared case-insensitively against
                                    // "binary".
                                    string sProtFromTable = dataRowProtocolCell.GetData() as string;

                                    // Items are written in order, so several items produce several
                                    // successive SetData calls for the same device.
                                    for (int i = 0; i < data.Length; i++)
                                    {
                                        // Binary
                                        if (sProtFromTable.ToLower().Contains("binary"))
                                        {
                                            // Binary protocols show every item, sent and received,
                                            // as hex. The last argument tells the table whether
                                            // the item was received.
                                            string sHexData = FormatHexDataForDisplay(data[i].DataBytes);

                                            // This will be the TEXT for the device
                                            m_CommsTable.SetData(uid, sHexData, data[i].CommsDirection == DataComms.DataCommsDirection.Inbound);
                                        }
                                        else
                                        {
                                            // What kind of data is it, is it stuff we Sent, or stuff we received.
                                            if (data[i].Type == DataComms.CommsType.Decoded)
                                            {
                                                // We have received Messages that we need to show !

                                                string sDecodedData = FormatDecodedDataForDisplay(data[i].DataBytes);

                                                // Text protocols show only items of type Data. Items
                                                // of other types are dropped.
                                                m_CommsTable.SetData(uid, sDecodedData, data[i].CommsDirection == DataComms.DataCommsDirection.Inbound);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        return;
                    }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);

                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

	    /// ************************************************************************
        /// <summary>
        /// FormatHexDataForDisplay.
        /// </summary>
        /// ************************************************************************
        private string FormatHexDataForDisplay(byte[] bytes)
        {
            // Builds "XX " per byte in upper-case hex. An empty array gives an empty string.
            string s = string.Empty;

            // Hex representation of the data
            foreach (byte b in bytes)
            {
                // Each byte adds three characters, so n bytes give 3n - 1 characters after Trim.
                // For example, bytes 0x0A and 0xFF give "0A FF".
                s += string.Format("{0:X2} ", b);
            }

            s = s.Trim();

            // Truncate the data before poisonng the row
            if (s.Length > 51)
            {
                // 17 bytes give 50 characters and pass whole. 18 bytes give 53 characters, which
                // are cut to the first 51 (17 bytes, each with its trailing space) plus an
                // ellipsis.
                s = s.Substring(0, 51) + "…";
            }

            return s;
        }

        /// ************************************************************************
        /// <summary>
        /// FormatDecodedDataForDisplay.
        /// </summary>
        /// ************************************************************************
        private string FormatDecodedDataForDisplay(byte[] text)
        {
            // Bytes are decoded with Encoding.Default, which on .NET Framework is the system ANSI
            // code page, so the text depends on the machine's locale.
            string s = string.Empty;

            // TEXT representation of the data.
            s = System.Text.Encoding.Default.GetString(text);

            // Remove CRLF
            s = s.Replace("\r", " ");
            // CR and LF become spaces, so "OK\r\n" turns into "OK" followed by two spaces, which
            // Trim removes.
            s = s.Replace("\n", " ");

            // Ignore chars that are not displable.
            char[] chs = s.ToCharArray();

            for (int j = 0; j < chs.Length; j++)
            {
                // Any character below 32 or above 127 becomes a space, while 127 itself is kept.
                // Accented characters from the code page are therefore blanked.
                if (chs[j] < 32 || chs[j] > 127)
                {
                    chs[j] = ' ';
                }
            }

            s = new string(chs);
            // Trim removes spaces left by control characters at either end. Spaces inside the text
            // stay.
            s = s.Trim();

            // Truncate the data before poisonng the row
            if (s.Length > 51)
            {
                // The same 51-character cap plus ellipsis as the hex format.
                s = s.Substring(0, 51) + "…";
            }

            return s;
        }
        #endregion

        #region UI Event Handling

        /// ************************************************************************
        /// <summary>
        /// ForceSelectChildTransceiver.
        /// 
        ///    INS: 745 selected = Transceiver: 746 selected
        ///    INS: 745 unselected = Transceiver: 746 unselected
        /// </summary>
        /// ************************************************************************
        private void ForceSelectChildTransceiver(DeviceUID INSorScout, bool bSelected)
        {
            if (INSorScout != null)
            {
                // A device without a frame has no children to propagate to.
                IReferenceFrame INS_RF = m_ReferenceFrameManager.GetReferenceFrame(INSorScout);

                if (INS_RF != null)
                {
                    // LOOK IN CHILDREN FOR SOMETHING CALLED TRANSCEIVER
                    foreach (ReferenceFrameUID UID in INS_RF.GetChildren())
                    {
                       // Only the first transceiver child is selected or deselected, using its
                       // data-row ID, which is its UID value.
                       if (UID is TransceiverDeviceUID)
                       {
                            // And this one the reverse
                            m_CommsTable.SelectRow(UID.Value, bSelected, false);
                            break;
                       }
                    }
                }
            }
        }

        /// ************************************************************************
        /// <summary>
        /// ForceSelectParent.
        /// </summary>
        /// ************************************************************************
        private void ForceSelectParentINS(DeviceUID tcvrUID, bool bSelected)
        {
            if (tcvrUID != null)
            {
                // A transceiver without a frame has no parent to propagate to.
                IReferenceFrame transceiver_RF = m_ReferenceFrameManager.GetReferenceFrame(tcvrUID);

                if (transceiver_RF != null)
                {
                    ReferenceFrameUID parentRFUID = transceiver_RF.GetParentUID();

                    // The parent's data row is changed only when the parent is an INS or ScoutAHRS
                    // device. Any other parent is left alone.
                    if (parentRFUID is INSDeviceUID || parentRFUID is ScoutAHRSDeviceUID)
                    {
                        m_CommsTable.SelectRow(parentRFUID.Value, bSelected, false);
                    }
                }
            }
        }

        /// ************************************************************************
        /// <summary>
        /// GetActualDeviceUIDFromRowID.
        /// </summary>
        /// ************************************************************************
        private DeviceUID GetActualDeviceUIDFromRowID(long nID)
        {
            // Stays null when no device matches the row ID.
            DeviceUID deviceUIDToReturn = null;

            // Get the devices again - running this code over and over is not optimal, but is safe.
            IList<IDevice> devicesCurrentlyInTable = m_DeviceProvider.GetDeviceList();

            // The list is fetched fresh on every call. A device matches when its value equals the
            // row ID (data row) or the row ID minus one (trigger row), and the first match in list
            // order wins. For example, row 501 resolves to device 500 when no device 501 comes
            // first.
            foreach (IDevice device in devicesCurrentlyInTable)
            {
                // UID for the selected row - may be one half of an ethernet or a Serial pair.
                if ((device.UID.Value == nID) || (device.UID.Value == nID - 1))
                {
                    deviceUIDToReturn = device.UID;
                    break;
                }
            }

            return deviceUIDToReturn;
        }
        
        /// ************************************************************************
        /// <summary>
        /// FULLY BI-DIRECTIONAL.
        ///    Scout Device 723 selected = Sct GPS 731 selected
        ///    Scout GPS 731 selected = Scout Device 723 selected
        /// </summary>
        /// ************************************************************************
        private void AutoSelectSiblingDevice(DataRowState changedRowState)
        {
            // This bit looks after the selection of two rows if one is selected automatically
            List<DataRowState> dataBoundRows = m_CommsTable.GetDataRows();

            // STEP 1 - 
            // Only one part of a linked pair.  Propagate select/deselect UP from INS/ScoutOrOrca -> Gpio (723 ===> 745)
            foreach (DataRowState row in dataBoundRows)
            {
                // Every row is resolved, but only the changed row is acted on below.
                DeviceUID rowUID = GetActualDeviceUIDFromRowID(row.ID);

                // When the changed row belongs to an INS or ScoutAHRS device, its transceiver
                // child takes the same selection state.
                if (row.ID == changedRowState.ID)
                {
                    if (rowUID is INSDeviceUID)
                    {
                        ForceSelectChildTransceiver(rowUID, changedRowState.Selected);
                    }

                    if (rowUID is ScoutAHRSDeviceUID)
                    {
                        ForceSelectChildTransceiver(rowUID, changedRowState.Selected);
                    }
                }
            }

            // The other part of a linked pair.  Propagate select/deselect from GPIO -> ScoutOrOrca (745 ===> 723)
            foreach (DataRowState row in dataBoundRows)
            {
                // The second pass handles the reverse direction. A changed transceiver row selects
                // or deselects its INS or ScoutAHRS parent.
                DeviceUID rowUID = GetActualDeviceUIDFromRowID(row.ID);

                // Only the changed row itself can trigger this propagation.
                if (rowUID is TransceiverDeviceUID && row.ID == changedRowState.ID)
                {
                    ForceSelectParentINS(rowUID, changedRowState.Selected);
                }
            }
        }

        /// ************************************************************************
        // <summary>
        // AutoSelectSiblingCommsPort.
        // </summary>
        /// ************************************************************************
        private void AutoSelectSiblingCommsPort(DataRowState changedRowState)
        {
            // The rows at ID ± 1 are treated as the other port of the same device and take the
            // same selection state. For device 500, changing row 500 updates row 501, and changing
            // row 501 updates row 500.
            foreach (DataRowState row in m_CommsTable.GetDataRows())
            {
                if (row.ID == changedRowState.ID + 1)
                {
                    // The other port for the same device
                    row.Selected = changedRowState.Selected;
                }
                else if (row.ID == changedRowState.ID - 1)
                {
                    row.Selected = changedRowState.Selected;
                }
            }
        }

        /// ************************************************************************
        /// <summary>
        //  Comms table selection has changed.  Let's look at what's selected and adjust accordingly.
        /// </summary>
        /// ************************************************************************
        void m_CommsTable_DataRowStateSelectionChangedEvent(DataRowState drs)
        { 
            // Device pairs are propagated before port pairs. The Delete button below then reads
            // the final selection state.
            AutoSelectSiblingDevice(drs);
            AutoSelectSiblingCommsPort(drs);

            List<DataRowState> dataBoundRows = m_CommsTable.GetDataRows();

            // Enable Delete Button.
            if (m_CommsTable.IsAtLeastOneRowSelected())
            {
                // Delete is enabled while any row is selected, and disabled again as soon as none
                // is.
                m_DeleteDeviceButton.IsEnabled = true;
                return;
            }

            m_DeleteDeviceButton.IsEnabled = false;
        }

        /// ************************************************************************
        /// <summary>
        /// m_CommsTable_ButtonPressedEvent - decide what to do
        /// </summary>
        /// ************************************************************************
        void m_CommsTable_ButtonPressedEvent(DataCellState dcs)
        {
            // The row ID, whether data or trigger, is resolved to the owning device, so both rows
            // open the same editor.
            DeviceUID deviceUID = GetActualDeviceUIDFromRowID(dcs.DataRowState.ID);

             // Decide which button was pressed and do the appropriate action.
            switch (dcs.GetColumnIdentifier())
            {
                // Beacons and report devices have dedicated tables. Every other device opens the
                // job editor for that device.
                case "Edit":

                    if (deviceUID is BeaconDeviceUID)
                    {
                        m_MainUIHost.InvokeBeaconTable();
                    }
                    else if (deviceUID is ReportDeviceUID)
                    {
                        m_MainUIHost.InvokeOutputTelegramTable();
                    }
                    else
                    {
                        m_MainUIHost.InvokeJobEditor(deviceUID);
                    }

                    break;

                // ViewComms opens the comms viewer for the device. Presses in any other column are
                // ignored.
                case "ViewComms":
                    m_MainUIHost.InvokeCommsViewer(deviceUID);
                    break;
            }  
        }

        /// ************************************************************************
        /// <summary>
        /// m_CommsTable_CellStateChangedEvent.
        ///    A previously selected item means that something on the comms page is now visible.
        /// </summary>
        /// ************************************************************************
        void m_CommsTable_CellStateChangedEvent(List<DataCellState> listOfChangedCells)
        {
            // Passing true makes Undo follow the same modified-cell test as Apply.
            EnableDisableApplyButton(true);
        }

        /// ************************************************************************
        /// <summary>
        /// m_CommsTable_GeneralMenuEnumerationEvent
        /// </summary>
        /// ************************************************************************
        MenuItem m_CommsTable_GeneralMenuEnumerationEvent(WpfTable wpfTable, string columnIdentifier, long id)
        {
            // Columns other than Port get an empty MenuItem.
            MenuItem returnedMenuItem = new MenuItem();

            // ComPort
            if (columnIdentifier == "Port")
            {
                // The port menu depends on the owning device's type and on the row's
                // PortAllocation, read from its Tag.
                DeviceUID deviceUID = GetActualDeviceUIDFromRowID(id);

                DataCellState cellState = m_CommsTable.GetCell(id, columnIdentifier);
                PortAllocation allocation = (PortAllocation)cellState.DataRowState.Tag;

                // The cell data is read as a string. An empty text means the port has no
                // interface, "UDP" means a network port, and anything else means a serial port.
                string sCurrentData = cellState.GetData() as string;

                // create menu Entry
                if (sCurrentData != string.Empty)
                {
                    if (sCurrentData == "UDP")
                    {
                        // For a network port, a header item with ID 0 holds a single UDP choice,
                        // so the port cannot be switched to serial from this menu.
                        returnedMenuItem = new MenuItem { Header = new NameIDPair("CurrentSelection", 0) };

                        MenuItem mi2 = new MenuItem { Header = new NameIDPair("UDP", 1), Width = 100 };
                        returnedMenuItem.Items.Add(mi2);
                    }
                    else
                    {
                        IINS iinsOut = m_DeviceProvider.GetDevice(deviceUID) as IINS;

                        // A standalone INS gets serial ports with false as the last argument,
                        // whatever the PC serial port setting.
                        if (iinsOut != null && iinsOut.IsStandalone)
                        {
                            returnedMenuItem = GeneralUIHelpers.CreateSerialPortMenuItems(m_DeviceProvider, "Serial",
                                                                                                false, false);
                        }
                        // Here we need to look at the kind of device we are connected to, and how many serial ports it has available.
                        else if (deviceUID is TODDeviceUID)
                        {
                            // TOD devices label the menu "Serial" for the data row and "Trigger"
                            // for the trigger row. Both use the PC serial port setting.
                            if (allocation == PortAllocation.Primary)
                            {
                                returnedMenuItem = GeneralUIHelpers.CreateSerialPortMenuItems(m_DeviceProvider, "Serial",
                                                                                                    false, ProductSettings.SupportsPCSerialPorts);
                            }
                            else
                            {
                                returnedMenuItem = GeneralUIHelpers.CreateSerialPortMenuItems(m_DeviceProvider, "Trigger",
                                                                                                    false, ProductSettings.SupportsPCSerialPorts);
                            }
                        }
                        // For a beacon we get the comms port that the trigger is currently using
                        else if (deviceUID is BeaconDeviceUID)
                        {
                            // TRIGGER
                            returnedMenuItem = GeneralUIHelpers.CreateSerialPortMenuItems(m_DeviceProvider, "Trigger",
                                                                                                    false, ProductSettings.SupportsPCSerialPorts);
                        }
                        else
                        {
                            // Every remaining device gets the "Serial" menu with the PC serial
                            // port setting. Beacons, handled just above, always get the "Trigger"
                            // menu.
                            returnedMenuItem = GeneralUIHelpers.CreateSerialPortMenuItems(m_DeviceProvider, "Serial",
                                                                                                    false, ProductSettings.SupportsPCSerialPorts);
                        }
                    }
                }
                else
                {
                    // A row without a port interface gets only a blank choice, so nothing can be
                    // assigned from it.
                    returnedMenuItem = new MenuItem { Header = new NameIDPair("CurrentSelection", 0) };

                    MenuItem mi1 = new MenuItem { Header = new NameIDPair("", 1), Width = 100 };
                    returnedMenuItem.Items.Add(mi1);
                }
            }
            
            return returnedMenuItem;
        }

        /// ************************************************************************
        /// <summary>
        // Update the combobox with new values ...
        /// </summary>
        /// ************************************************************************
        List<object> m_CommsTable_GeneralComboBoxEnumerationEvent(WpfTable wpfTable, string columnIdentifier, long id)
        {
            List<object> listObjects = new List<object>();

            if (columnIdentifier == "Baud")
            {
                // A non-empty baud text, as on a serial row, offers every rate in
                // PortSettings.Baudrates. An empty text, from a network port or a missing
                // interface, offers only a blank entry.
                if (m_CommsTable.GetCell(id, columnIdentifier).GetData() as string != string.Empty)
                {
                    listObjects.AddRange(PortSettings.Baudrates);
                }
                else
                {
                    // One object in the selection
                    listObjects.Add("");
                }
            }
            return listObjects;
        }

        /// ************************************************************************
        /// <summary>
        /// Text cell updated by user
        /// </summary>
        /// ************************************************************************
        string m_GroupsTable_TextFieldChangedEvent(long nID, string columnIdentifier, string sValue)
        {
            return sValue;
        }
        #endregion

        #region Handle Window Buttons

        /// ************************************************************************
        /// <summary>
        /// m_CloseButton_Click.
        /// </summary>
        /// ************************************************************************
        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            // The action is logged before the window closes.
            m_UserTransactionLog.LogUserTransaction("Comms Port Table : Close Button closed dialog");
            Close();
        }

        /// ************************************************************************
        /// <summary>
        /// IsUILocked
        /// </summary>
        /// ************************************************************************
        private bool IsUILocked()
        {
            // Checked before every add and every delete.
            bool bLocked = UILockState.IsUILocked();

            if (bLocked)
            {
                // When the UI is locked, the user sees the lock message as a warning, and the
                // action is refused.
                WpfMessage.ShowDialog(UILockState.GetLockMessage(), WpfMessageBoxStyle.WarningOKOnly, Window.GetWindow(this), true);
            }

            return bLocked;
        }

        /// ************************************************************************
        /// <summary>
        /// m_AddDeviceButton_Click.
        /// </summary>
        /// ************************************************************************
        private void m_AddDeviceButton_Click(object sender, EventArgs e)
        {
            m_UserTransactionLog.LogUserTransaction("Comms Port Table : Add Device button clicked");

            // Nothing is added while the UI is locked, and the refusal is logged.
            if (IsUILocked())
            {
                m_UserTransactionLog.LogUserTransaction("Comms Port Table :  Add Device not allowed, UI Locked message displayed to the user."); 
                return;
            }

            // The owner is set to this window, so the modal dialog stays above it.
            AddDeviceWindow addDevice = new AddDeviceWindow() { Owner = this };

            addDevice.Initialize(m_DeviceProvider, m_ReferenceFrameManager, m_UserTransactionLog);
            m_UserTransactionLog.LogUserTransaction("Comms Port Table : Add Device button clicked");
            // Modal. New rows appear through DevicePropertyChangedHandler when the provider
            // reports an added device, not from this method.
            addDevice.ShowDialog();
        }

        /// ************************************************************************
        /// <summary>
        /// m_DeleteDeviceButton_Click.
        /// </summary>
        /// ************************************************************************
        private void m_DeleteDeviceButton_Click(object sender, EventArgs e)
        {
            m_UserTransactionLog.LogUserTransaction("Comms Port Table : Delete Device button clicked");

            if (IsUILocked())
            {
                m_UserTransactionLog.LogUserTransaction("Comms Port Table :  Delete Device not allowed, UI Locked message displayed to the user.");
                return;
            }

            // The confirmation text is built from the selected rows before anything is deleted.
            List<DataRowState> selectedRows = m_CommsTable.GetSelectedRows();

            string sQuestion = "Are you sure you want to delete:\r\n\r\n";
            bool appendMessageForBeacon = false;
            List<string> beaconsToDelete = new List<string>();

            foreach (DataRowState row in selectedRows)
            {
                DeviceUID uid = GetActualDeviceUIDFromRowID(row.ID);
                IDevice device = m_DeviceProvider.GetDevice(uid);

                IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);

                // Beacons are collected separately because they cannot be deleted here. Report
                // devices without a frame are listed by device name, and other frameless devices
                // are not listed.
                if (refFrame != null)
                {
                    if (uid is BeaconDeviceUID)
                    {
                        appendMessageForBeacon = true;
                        beaconsToDelete.Add(refFrame.GetName());
                    }
                    else
                    {
                        sQuestion += "    • " + refFrame.GetName() + "\r\n";
                    }
                }
                else if (uid is ReportDeviceUID)
                {
                    sQuestion += "    • " + device.Name + "\r\n";
                }
            }

            if (appendMessageForBeacon)
            {
                string beacons = string.Empty;
                foreach (string b in beaconsToDelete)
                {
                    beacons += b + ", ";
                }
                sQuestion += "\r\n\r\nResponder Beacon(s) : " + beacons + " can not be deleted here.\r\nUse the Beacon Table Window for this purpose.";
            }

            // If the user wants to delete the thing.
            if (WpfMessage.ShowDialog(sQuestion, WpfMessageBoxStyle.QuestionYesNo, Window.GetWindow(this), true))
            {
                // Runs only after Yes. Each selected row is resolved again and deleted only if the
                // rules below allow it.
                foreach (DataRowState row in selectedRows)
                {
                    // Device was successfully deleted.
                    bool bSuccessfulDelete = false;

                    DeviceUID uid = GetActualDeviceUIDFromRowID(row.ID);
                    IDevice device = m_DeviceProvider.GetDevice(uid);

                    IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);

                    // Beacons are never deleted from this window.
                    if (uid is BeaconDeviceUID)
                    {
                        bSuccessfulDelete = false;
                    }
                    else
                    {
                        if (refFrame != null)
                        {
                            // Deletion is allowed for a device at the top level (no parent) or one
                            // under a vehicle or array. A device under another device, such as a
                            // transceiver under an INS, is kept.
                            ReferenceFrameUID parentUID = refFrame.GetParentUID();

                            // Delete it, it's boot frame, or attached to a static array or vehicle.
                            if ((parentUID == null) ||
                                (parentUID is VehicleReferenceFrameUID) ||
                                (parentUID is ArrayReferenceFrameUID))
                            {
                                bSuccessfulDelete = true;
                            }
                            else if (parentUID is DeviceUID)
                            {
                                bSuccessfulDelete = false;
                            }
                        }
                        else if (uid is ReportDeviceUID)
                        {
                            // These canot be attached to anything - always delete it.
                            bSuccessfulDelete = true;
                        }
                    }

                    if (bSuccessfulDelete)
                    {
                        if (device != null)
                        {
                            m_UserTransactionLog.LogUserTransaction("Comms Port Table : Deleting " + device.Name);
                        }

                        // The delete goes through the frame manager, and the table is not changed
                        // here. Rows leave only through the removal and property event handlers.
                        m_ReferenceFrameManager.DeleteRecursive(uid);
                    }
                }

                // After Yes, Delete is disabled and all rows are deselected, whether or not
                // anything was deleted.
                m_DeleteDeviceButton.IsEnabled = false;

                // Unselect ALL
                m_CommsTable.DeselectAllRows();
            }
        }

        /// ************************************************************************
        /// <summary>
        // m_ ApplyChangesButton_Click
        /// </summary>
        /// ************************************************************************
        private void m_ApplyChangesButton_Click(object sender, EventArgs e)
        {
            // Focus is moved off the current cell before any cell is read.
            m_CommsTable.ForceChangeFocus();

            // Every row is examined, and only cells in the UserModified state are applied.
            foreach (DataRowState drs in m_CommsTable.GetDataRows())
            {
                // Resolves the row, data or trigger, to its device. The Tag says which channel the
                // row stands for.
                DeviceUID rowUID = GetActualDeviceUIDFromRowID(drs.ID);
                IDevice sensor = m_DeviceProvider.GetDevice(rowUID);

                // We need to have some logic around how to do this section
                PortAllocation allocation = (PortAllocation)drs.Tag;

                // We only do the below if something has changed on the line.
                bool bCommPortHasBeenModified = false;
                bool bBaudRateHasBeenModified = false;
                
                string commsPortName = string.Empty;
                int nBaudRate = 0;

                // Port and Baud edits are collected first, so each row causes at most one port
                // assignment and one settings write.
                foreach (DataCellState dcs in drs.DataCells)
                {
                    // Get the Modified Data Items
                    if (dcs.CurrentState == ModificationState.UserModified)
                    {
                        // Get Comm port selection
                        string columnIdentifier = dcs.GetColumnIdentifier();

                        switch (columnIdentifier)
                        {
                            case "Port":

                                // After a user pick, the Port cell holds a NameIDPair instead of
                                // the initial string. Its Name is the port to assign.
                                NameIDPair pair = dcs.GetData() as NameIDPair;

                                commsPortName = pair.Name;
                                // The cell's user-modified mark is cleared before the change is
                                // sent, so it is gone even if the assignment has no effect.
                                bCommPortHasBeenModified = true;

                                // No Longer need to track these changes.
                                dcs.ClearUserModified(); // set state to modified
                                break;

                            case "Baud":

                                // After a user pick, the Baud cell holds the chosen rate as an
                                // int.
                                nBaudRate = (int)dcs.GetData();
                                bBaudRateHasBeenModified = true;

                                // No Longer need to track these changes.
                                dcs.ClearUserModified(); // set state to modified
                                break;
                        }
                    }
                }

                // The channel is assigned through the provider with the row's own allocation, so a
                // trigger row moves the trigger port and a data row moves the data port. The row's
                // traffic text is then cleared.
                if (bCommPortHasBeenModified == true)
                {
                    m_DeviceProvider.AssignDataChannel(sensor.UID, commsPortName, allocation);

                    // Make the row invisible - irrespective of whether it really worked at this point ?
                    m_CommsTable.SetData(rowUID, string.Empty, true);
                }

                // Set the comms ports Baud Rate
                if (bBaudRateHasBeenModified == true)
                {
                    // The new rate is written together with the data bits, parity and stop bits
                    // from the current data-port settings, so only the baud changes.
                    ICommunicationDevice commDevice = m_DeviceProvider.GetDataPortSettings(sensor.UID, PortAllocation.Primary);

                    sensor.SetSerialPortSettings(nBaudRate, commDevice.Databits, commDevice.Parity, commDevice.Stopbits, commDevice.DataParityStop);

                    // Make the row invisible - irrespective of whether it really worked at this point ?
                    m_CommsTable.SetData(rowUID, string.Empty, true);
                }
            }

            // Unselect ALL
            m_CommsTable.DeselectAllRows();

            // Both buttons are disabled unconditionally after applying.
            m_UndoChangesButton.IsEnabled = false;
            m_ApplyChangesButton.IsEnabled = false;
        }

        /// ************************************************************************
        /// <summary>
        // m_ UndoChangesButton_Click
        /// </summary>
        /// ************************************************************************
        private void m_UndoChangesButton_Click(object sender, EventArgs e)
        {
            // Focus is moved off the current cell before the table reverts its modified cells.
            m_CommsTable.ForceChangeFocus();
            m_CommsTable.UndoChanges();
        }

        /// ************************************************************************
        /// <summary>
        // m_ PrintButton_Click
        /// </summary>
        /// ************************************************************************
        private void m_PrintButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_UserTransactionLog.LogUserTransaction("Comms Port Table : Print Button pressed");
                // Prints the whole window containing this control, or saves it as PNG. Failures
                // are logged and ignored.
                WpfPrinting.PrintOrPNG(Window.GetWindow(this));
            }
            catch (Exception ee)
            {
                WindowsEvent.Log(ee);
            }
        }

        /// ************************************************************************
        /// <summary> 
        /// Determines whether or not there has been a modification to anything. </summary>
        /// ************************************************************************
        private void EnableDisableApplyButton(bool bDoForUndoAsWell = false)
        {
            // Apply follows whether any cell is modified. Undo follows the same test only when
            // asked, which the cell-change handler always does.
            bool bAtLeastOneRowIsModified = m_CommsTable.IsAtLeastOneCellModified();

            m_ApplyChangesButton.IsEnabled = bAtLeastOneRowIsModified;

            if (bDoForUndoAsWell)
            {
                m_UndoChangesButton.IsEnabled = bAtLeastOneRowIsModified;
            }
        }
        #endregion
    }
}
