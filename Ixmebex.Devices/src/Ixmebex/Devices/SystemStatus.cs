/*
 * Turns outgoing status text into CRC frames and sends it over the inherited link, and decodes
 * each received packet into timestamped texts that reach subscribers on thread-pool threads.
 * Settings are kept in two sets of properties. SetProperties copies only the flagged fields of a
 * request into the desired set. Apply then copies the flagged desired fields into the current set,
 * broadcasts the properties and clears the flags, so a request changes nothing until Apply runs.
 * Load and Save move only the current set to and from XML attributes, and the template save reuses
 * Save.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Xml;
using System.Threading;
using System.Runtime.Remoting.Messaging;

using Ixmebex.Helpers;
using Ixmebex.Time;
using Helpers = Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using DataTypes = Ixmebex.Generic.DataTypes;
using Ixmebex.UID;
using Observations = Ixmebex.Observations;
using Communication = Ixmebex.Communication;
using DeviceInterfaces = Ixmebex.DeviceInterfaces;
using Devices = Ixmebex.Devices;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.SystemStatusInterface;

namespace Ixmebex.Devices
{
    /// <summary>
    /// Concrete device that the plug-in lists as its only available type and that SystemStatusImpl
    /// holds through ISystemStatus. Its settings live in the base class's property fields, which
    /// CurrentSettings and DesiredSettings read back through casts.
    /// </summary>
    [Serializable]

    public class SystemStatus : Device_Communicable, ISystemStatus
    {
        /// <summary>
        /// Used only on receive, by DecodeReceiveStream. Outgoing frames are built with the static
        /// CreateFrame instead.
        /// </summary>
        private Communication.RCDataFrameProcessor m_FrameProcessor = new Communication.RCDataFrameProcessor();
        /// <summary>
        /// Handlers added by SubscribeTo_SystemStatusData get one SystemStatusDataEventArgs per
        /// decoded entry, fired from pool threads with a null sender.
        /// </summary>
        private SuperDelegate m_DataDelegate = new SuperDelegate("m_DataDelegate");

        public SystemStatus(Device device, DeviceUID DeviceUID, Communication.ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, Ixmebex.Time.ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // The two sets are built as separate default instances for this device's UID, so
            // editing the desired set leaves the current one untouched until Apply.
            CurrentSettings = DeviceInterfaces.PropertyFactory.CreateDefaultProperties<SystemStatusProperties>(m_DeviceInstanceUID);
            DesiredSettings = DeviceInterfaces.PropertyFactory.CreateDefaultProperties<SystemStatusProperties>(m_DeviceInstanceUID);

            m_eCommandSequenceState = CommandSequenceState.Idle;

            // Status output starts switched on in both sets, so TransmitData sends frames even
            // before any settings are loaded.
            CurrentSettings.SystemStatusEnabled = true;
            DesiredSettings.SystemStatusEnabled = true;
        }

        /// <summary>
        /// Base initialisation runs first, and the comms buffer is checked only afterwards.
        /// </summary>
        public override void Initialise()
        {
            base.InitialiseDevice();

            // When no buffer exists the interval step is skipped and initialisation still
            // completes.
            if (m_DataCommsBuffer != null)
            {
                // No Application Telegram Rate negotiation means that we must
                // turn off the Reply Telegram PacingTimer by setting the
                // Interval to zero.
                m_DataCommsBuffer.Interval = 0;
            }
        }


        #region Get | Set Properties

        /// <summary>
        /// The getter uses an as cast, so it yields null if the base field holds some other
        /// properties type. That is why SetProperties and AsyncApply test these views for null.
        /// </summary>
        private SystemStatusProperties CurrentSettings
        {
            get
            {
                return this.m_CurrentDeviceProperties as SystemStatusProperties;
            }
            set
            {
                this.m_CurrentDeviceProperties = value;
            }
        }
        private SystemStatusProperties DesiredSettings
        {
            get
            {
                return this.m_DesiredDeviceProperties as SystemStatusProperties;
            }
            set
            {
                this.m_DesiredDeviceProperties = value;
            }
        }

        /// <summary>
        /// Builds a new default set for the current UID, then converts it with an as cast, which
        /// gives null when T is not compatible with SystemStatusProperties.
        /// </summary>
        public override T GetDefaultProperties<T>()
        {
            return DeviceInterfaces.PropertyFactory.CreateDefaultProperties<SystemStatusProperties>(this.CurrentSettings.DeviceUID) as T;
        }

        /// <summary>
        /// Merges a request into the desired set field by field, copying only the fields whose
        /// modified flag is set in the request. For example, a request that flags only OutputPeriod
        /// = 10 changes desired OutputPeriod and leaves every other desired value as it was. A null
        /// request, or one of another properties type, is ignored without error.
        /// </summary>
        public override void SetProperties(Ixmebex.DeviceManager.Interface.DeviceProperties deviceProperties)
        {
            if ((deviceProperties != null) && (deviceProperties is SystemStatusProperties))
            {
                if (deviceProperties != null && DesiredSettings != null)
                {
                    SystemStatusProperties Desired = deviceProperties as SystemStatusProperties;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.SystemID)) DesiredSettings.SystemID = Desired.SystemID;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.SystemStatusEnabled)) DesiredSettings.SystemStatusEnabled = Desired.SystemStatusEnabled;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.DeviceStatusOutputEnabled)) DesiredSettings.DeviceStatusOutputEnabled = Desired.DeviceStatusOutputEnabled;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.AlarmOutputEnabled)) DesiredSettings.AlarmOutputEnabled = Desired.AlarmOutputEnabled;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.EventOutputEnabled)) DesiredSettings.EventOutputEnabled = Desired.EventOutputEnabled;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.HeadingOutputEnabled)) DesiredSettings.HeadingOutputEnabled = Desired.HeadingOutputEnabled;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.PositionOutputMode)) DesiredSettings.PositionOutputMode = Desired.PositionOutputMode;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.HeadingOutputEnabled)) DesiredSettings.HeadingOutputEnabled = Desired.HeadingOutputEnabled;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.BatteryOutputEnabled)) DesiredSettings.BatteryOutputEnabled = Desired.BatteryOutputEnabled;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.SystemResourceOutputEnabled)) DesiredSettings.SystemResourceOutputEnabled = Desired.SystemResourceOutputEnabled;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.TcvrDiagnosticsOutputEnabled)) DesiredSettings.TcvrDiagnosticsOutputEnabled = Desired.TcvrDiagnosticsOutputEnabled;
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.DeploymentMachineOutputEnabled)) DesiredSettings.DeploymentMachineOutputEnabled = Desired.DeploymentMachineOutputEnabled; 
                    if (Desired.ArePropertiesModified(SystemStatusPropertyModified.OutputPeriod)) DesiredSettings.OutputPeriod = Desired.OutputPeriod;
                }
            }
        }

        /// <summary>
        /// Returns the reference to the current set itself, so callers see later Load and Apply
        /// changes.
        /// </summary>
        public SystemStatusProperties GetSystemStatusProperties()
        {
            return this.CurrentSettings;
        }

        #endregion  //Get | Set Properties

        #region Device Operation Functions

        /// <summary>
        /// Always returns true, and the only work done is a telegram-rate update stamped with the
        /// PC clock converted to instrument time.
        /// </summary>
        protected override bool PingDevice()
        {
            // SystemStatus device does not respond to a PING, so just update the message rate
            base.UpdateTelegramRate((InstrumentTime)PCInstrumentTime.Now);

            return true;
        }    

        #endregion  //Device Operation Functions

        #region IAuxDevice methods
        /// <summary>
        /// Ignore, Retry and Fail are no-ops and change no command-sequence state.
        /// </summary>
        public override void Ignore()
        {
            return;
        }
        public override void Retry()
        {
            return;
        }
        public override void Fail()
        {
            return;
        }
        #endregion  //IAuxDevice methods
       
        #region Save | Load

        /// <summary>
        /// Fills the current set, not the desired set, from attributes of xmlSettings, passing a
        /// fallback for each: empty SystemID, every output switch on, echo-sounding position mode
        /// and an output period of 5. Any exception is logged and makes the result false. Fields
        /// read before the throw keep their new values.
        /// </summary>
        public override bool Load(XmlElement xmlSettings)
        {
            bool bLoadSuccessful = false;
            try
            {
                CurrentSettings.SystemID = XMLHelper.LoadAttribute(xmlSettings, "SystemID", "");
                CurrentSettings.SystemStatusEnabled = XMLHelper.LoadAttribute(xmlSettings, "SystemStatusEnabled", true);
                CurrentSettings.DeviceStatusOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "DeviceStatusOutputEnabled", true);
                CurrentSettings.AlarmOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "AlarmOutputEnabled", true);
                CurrentSettings.EventOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "EventOutputEnabled", true);
                CurrentSettings.HeadingOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "HeadingOutputEnabled", true);
                CurrentSettings.BatteryOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "BatteryOutputEnabled", true);
                CurrentSettings.SystemResourceOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "SystemResourceOutputEnabled", true);
                CurrentSettings.TcvrDiagnosticsOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "TcvrDiagnosticsOutputEnabled", true);
                CurrentSettings.DeploymentMachineOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "DeploymentMachineOutputEnabled", true);
                // The position mode is read as a named enum attribute, using the same name that
                // Save writes with SaveEnumAttribute.
                CurrentSettings.PositionOutputMode = XMLHelper.LoadEnumAttribute<Position_OutputMode>(xmlSettings, "PositionOutputMode", Position_OutputMode.POSITION_OP_MD_ECHO_SOUNDING);
                CurrentSettings.OutputPeriod = XMLHelper.LoadAttribute(xmlSettings, "OutputPeriod", 5);

                bLoadSuccessful = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }            
            return bLoadSuccessful;
        }

        
        /// <summary>
        /// Writes the current set, not pending desired values, as attributes on SettingsElement
        /// under the same names Load reads, so a saved element loads back into the same values. An
        /// exception is logged and returns false, and attributes written before it stay on the
        /// element.
        /// </summary>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bSaveSuccessful = false;
            try
            {
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SystemID", CurrentSettings.SystemID);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SystemStatusEnabled", CurrentSettings.SystemStatusEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "DeviceStatusOutputEnabled", CurrentSettings.DeviceStatusOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "AlarmOutputEnabled", CurrentSettings.AlarmOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "EventOutputEnabled", CurrentSettings.EventOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "HeadingOutputEnabled", CurrentSettings.HeadingOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "BatteryOutputEnabled", CurrentSettings.BatteryOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SystemResourceOutputEnabled", CurrentSettings.SystemResourceOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "TcvrDiagnosticsOutputEnabled", CurrentSettings.TcvrDiagnosticsOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "DeploymentMachineOutputEnabled", CurrentSettings.DeploymentMachineOutputEnabled);
                XMLHelper.SaveEnumAttribute<Position_OutputMode>(ref doc, ref SettingsElement, "PositionOutputMode", CurrentSettings.PositionOutputMode);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "OutputPeriod", CurrentSettings.OutputPeriod);

                bSaveSuccessful = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bSaveSuccessful;
        }

        /// <summary>
        /// Template data is exactly the normal attribute set.
        /// </summary>
        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return Save(doc, ref SettingsElement);
        }
        #endregion  //Save | Load

        #region Apply

        /// <summary>
        /// The work runs on the caller's thread, and AsyncApply always returns true, so
        /// ApplyCleanUpActions is always told that the apply succeeded.
        /// </summary>
        public override bool Apply()
        {
            bool bSuccess = false;
            bSuccess = AsyncApply();
            ApplyCleanUpActions(bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Copies each flagged desired field into the current set, broadcasts the device
        /// properties, then clears the desired flags. After that, a further Apply with no new
        /// SetProperties copies nothing but still broadcasts. If either set is null, nothing is
        /// copied or broadcast, yet true is still returned.
        /// </summary>
        bool AsyncApply()
        {
            if (this.DesiredSettings != null && this.CurrentSettings != null)
            {
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.SystemID))
                    this.CurrentSettings.SystemID = this.DesiredSettings.SystemID;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.SystemStatusEnabled))
                    this.CurrentSettings.SystemStatusEnabled = this.DesiredSettings.SystemStatusEnabled;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.DeviceStatusOutputEnabled))
                    this.CurrentSettings.DeviceStatusOutputEnabled = this.DesiredSettings.DeviceStatusOutputEnabled;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.AlarmOutputEnabled))
                    this.CurrentSettings.AlarmOutputEnabled = this.DesiredSettings.AlarmOutputEnabled;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.EventOutputEnabled))
                    this.CurrentSettings.EventOutputEnabled = this.DesiredSettings.EventOutputEnabled;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.HeadingOutputEnabled))
                    this.CurrentSettings.HeadingOutputEnabled = this.DesiredSettings.HeadingOutputEnabled;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.PositionOutputMode))
                    this.CurrentSettings.PositionOutputMode = this.DesiredSettings.PositionOutputMode;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.HeadingOutputEnabled))
                    this.CurrentSettings.HeadingOutputEnabled = this.DesiredSettings.HeadingOutputEnabled;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.BatteryOutputEnabled))
                    this.CurrentSettings.BatteryOutputEnabled = this.DesiredSettings.BatteryOutputEnabled;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.SystemResourceOutputEnabled))
                    this.CurrentSettings.SystemResourceOutputEnabled = this.DesiredSettings.SystemResourceOutputEnabled;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.TcvrDiagnosticsOutputEnabled))
                    this.CurrentSettings.TcvrDiagnosticsOutputEnabled = this.DesiredSettings.TcvrDiagnosticsOutputEnabled;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.DeploymentMachineOutputEnabled))
                    this.CurrentSettings.DeploymentMachineOutputEnabled = this.DesiredSettings.DeploymentMachineOutputEnabled;
                if (this.DesiredSettings.ArePropertiesModified(SystemStatusPropertyModified.OutputPeriod))
                    this.CurrentSettings.OutputPeriod = this.DesiredSettings.OutputPeriod;

                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                this.DesiredSettings.ClearModifiedPropertyFlags();
            }

            return true;
        }

        /// <summary>
        /// Completion callback for a bool-to-bool delegate started with BeginInvoke. EndInvoke
        /// finishes the call and rethrows any exception raised on the worker, and that exception is
        /// logged here rather than lost. The delegate's bool result is discarded.
        /// </summary>
        private void BooleanResultCallback(IAsyncResult ia)
        {
            AsyncResult ar = (AsyncResult)ia;
            if (ar != null)
            {
                GenericDelegate<bool, bool> del = (GenericDelegate<bool, bool>)ar.AsyncDelegate;
                if (del != null)
                {
                    try
                    {
                        del.EndInvoke(ia);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex.ToString());
                    }
                }
            }
        }
       
        #endregion  //Apply

        #region ISystemStatus methods
        /// <summary>
        /// Sends the message text wrapped in a CRC frame. When SystemStatusEnabled is false, the
        /// message is dropped without notice.
        /// </summary>
        public void TransmitData(Observations.ISystemStatusData iSystemStatusData)
        {
            if (this.CurrentSettings.SystemStatusEnabled)
            {
                byte[] frame = Communication.RCDataFrameProcessor.CreateFrame(iSystemStatusData.Text);
                // InstrumentTime.MinValue is passed as the time argument of the base send.
                base.TransmitData(frame, InstrumentTime.MinValue);
            }
        }
        /// <summary>
        /// Sends the text as plain ASCII bytes with no CRC framing, and it does not check
        /// SystemStatusEnabled.
        /// </summary>
        public void TransmitData(string sText)
        {
            
            // Encoding.ASCII replaces any character outside ASCII with '?'.
            byte[] data = System.Text.Encoding.ASCII.GetBytes(sText);
            base.TransmitData(data, InstrumentTime.MinValue);
        }
        /// <summary>
        /// Handlers receive every decoded entry, including the ones that failed the CRC check.
        /// </summary>
        public void SubscribeTo_SystemStatusData(BaseSuperDelegate handler)
        {
            this.m_DataDelegate.SubscribeTo(handler, 0);
        }
        public void UnSubscribeTo_SystemStatusData(BaseSuperDelegate handler)
        {
            this.m_DataDelegate.UnSubscribeTo(handler);
        }
        #endregion //ISystemStatus methods

        #region DataDecoding
        /// <summary>
        /// Decodes one received packet into a time-keyed list of texts, raises one event per entry,
        /// and returns the list to the base class. A null packet, or null raw data, gives an empty
        /// list. On an exception the error is logged, and whichever list was last assigned is still
        /// returned.
        /// </summary>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(Communication.ReceivedDataEventArgs ReceivedData, out bool bDecodedOK, PortAllocation ePortAllocation)
        {
            bDecodedOK = false;
            SortedList<InstrumentTime, string> recordings = new SortedList<InstrumentTime, string>();

            try
            {
                if (ReceivedData != null && ReceivedData.DataPkt != null && ReceivedData.DataPkt.RawData != null)
                {
                    // Decode CRC formatted SystemStatus Frame    
                    recordings = this.m_FrameProcessor.DecodeFrame(ReceivedData.DataPkt.RawData);
                    bDecodedOK = true;

                    foreach (InstrumentTime key in recordings.Keys)
                    {
                        Observations.SystemStatusData iSystemData = new Observations.SystemStatusData();
                        string sSystemStatus = recordings[key];
                        // An entry equal to the processor's CRC error marker becomes a message
                        // flagged CrcError with empty text, so handlers never see the marker
                        // itself as status text.
                        if (sSystemStatus == Communication.RCDataFrameProcessor.CRCERROR)
                        {
                            iSystemData.CrcError = true;
                            iSystemData.Text = string.Empty;
                        }
                        else
                        {
                            iSystemData.CrcError = false;
                            iSystemData.Text = sSystemStatus;
                        }
                        // Each message is queued to the thread pool so that handlers do not hold
                        // up decoding. As a result, the events for one packet can run at the same
                        // time and can reach handlers out of key order.
                        System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDataEventFire), iSystemData);
                    }                    
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return recordings;
        }
        /// <summary>
        /// Runs on a pool thread. Because the sender passed to Fire is null, handlers must take the
        /// message from the event args.
        /// </summary>
        private void AsyncDataEventFire(object o)
        {
            SystemStatusDataEventArgs ne = new SystemStatusDataEventArgs(o as Observations.ISystemStatusData);
            this.m_DataDelegate.Fire(null, ne);
        }
        #endregion  //DataDecoding


    }
}
