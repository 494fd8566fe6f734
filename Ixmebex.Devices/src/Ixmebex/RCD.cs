/*
 * Connects a remote-control unit through the base communicable device and passes text commands in
 * both directions. Outgoing text is wrapped by the static RCDataFrameProcessor.CreateFrame and
 * handed to the base transmit while holding a write lock. Incoming raw bytes are decoded by the
 * m_FrameProcessor instance into time-keyed strings. Each string becomes an IRemoteControlData
 * that is fired to m_RemoteControlDataDelegate subscribers on a thread-pool thread. Settings
 * follow a desired/current pair: SetProperties fills DesiredSettings, Apply copies into
 * CurrentSettings and broadcasts the change, and Load/Save persist CurrentSettings as XML
 * attributes.
 */
namespace Ixmebex
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Xml;

    using Ixmebex.Communication;
    using Ixmebex.DeviceInterfaces;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.RCDInterface;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.UID;


    [Serializable]
        public class RCD : Device_Communicable, IRCD
    {
        /// <summary>
        /// Used only for decoding received data; outgoing frames are built by the static
        /// CreateFrame rather than through this instance.
        /// </summary>
        private Ixmebex.Communication.RCDataFrameProcessor m_FrameProcessor = new Ixmebex.Communication.RCDataFrameProcessor();
        /// <summary>
        /// Holds the handlers registered through SubscribeTo_RemoteControlData; it is fired from
        /// thread-pool threads, so handlers must not assume they run on the receive thread.
        /// </summary>
        private Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_RemoteControlDataDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_RemoteControlDataDelegate");
        /// <summary>
        /// Taken in write mode around each transmit so that callers on different threads hand their
        /// frames to the port one at a time.
        /// </summary>
        private readonly Ixmebex.Helpers.LevelledReaderWriterLockSlim m_TransmitDataLock = new Ixmebex.Helpers.LevelledReaderWriterLockSlim(2, "m_TransmitDataLock");
        public RCD(Device device, Ixmebex.UID.DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice, Ixmebex.Generic.DataTypes.Primitives.SuperDelegate PropertyUpdatedDelegate, Ixmebex.Generic.DataTypes.Primitives.SuperDelegate commandSequenceStateChangedDelegate, Ixmebex.Generic.DataTypes.Primitives.SuperDelegate operationalStatusChangedDelegate, Ixmebex.Time.ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Current and desired get separate default instances, so edits made to the desired set
            // do not show in the current set until AsyncApply copies them across.
            CurrentSettings = Ixmebex.DeviceInterfaces.PropertyFactory.CreateDefaultProperties<RCDProperties>(this.m_DeviceInstanceUID);
            DesiredSettings = Ixmebex.DeviceInterfaces.PropertyFactory.CreateDefaultProperties<RCDProperties>(this.m_DeviceInstanceUID);

            // Force the current state to operational.
            this.m_eCommandSequenceState = Ixmebex.DeviceManager.Interface.CommandSequenceState.Idle;
            // Enabled in both sets so that a first Apply finds no difference in RCDEnabled and
            // leaves it on.
            CurrentSettings.RCDEnabled = true;
            DesiredSettings.RCDEnabled = true;
        }

        #region IDevice Members

        public override void Initialise()
        {
            // Base initialisation runs first because it is what may set up m_DataCommsBuffer,
            // which is adjusted next.
            base.InitialiseDevice();

            // The buffer can be absent, so the interval is only changed when one exists.
            if(this.m_DataCommsBuffer != null)
            {
                this.m_DataCommsBuffer.Interval = 0; // Don't want to buffer the RC commands
            }
        }

        #endregion IDevice Members

        #region IRCD Members

        /// <summary>
        /// Hides the base property with a typed view of the same field; the as-cast yields null if
        /// the field holds some other DeviceProperties type, which is why AsyncApply checks for
        /// null.
        /// </summary>
        private new RCDProperties CurrentSettings
        {
            get
            {
                return m_CurrentDeviceProperties as RCDProperties;
            }
            set
            {
                m_CurrentDeviceProperties = value;
            }
        }

        /// <summary>
        /// Same typed view as CurrentSettings, over the desired-properties field.
        /// </summary>
        private new RCDProperties DesiredSettings
        {
            get
            {
                return m_DesiredDeviceProperties as RCDProperties;
            }
            set
            {
                m_DesiredDeviceProperties = value;
            }
        }

        public override void SetProperties(DeviceProperties deviceProperties)
        {
            // Null input or any other properties type is ignored without error, leaving the
            // previous desired settings in place.
            if(deviceProperties != null && deviceProperties is RCDProperties)
            {
                // The caller's object itself becomes the desired set (a reference assignment), so
                // later changes the caller makes to it also change DesiredSettings.
                DesiredSettings = deviceProperties as RCDProperties;
                // Re-applies the object's own modified-property list, taken as a copy, onto the
                // same object now held as DesiredSettings.
                DesiredSettings.SetModifiedProperties(deviceProperties.ModifiedPropertiesCopy);
            }
        }

        /// <summary>
        /// Returns the current RCD properties.
        /// </summary>
        public RCDProperties GetRCDProperties()
        {
            // Returns the live current-settings object, not a copy, so a caller that changes it
            // changes this device's current state directly.
            return CurrentSettings;
        }

        #endregion IRCD Members

        /// <summary>
        /// Called to tell the device to ping itself
        /// </summary>
        /// <returns>
        /// True if ping went OK
        /// </returns>
        protected override bool PingDevice()
        {
            // Reports the current PC instrument time to the telegram-rate tracking; no data is
            // sent to the unit, and the ping always reports success.
            UpdateTelegramRate((InstrumentTime)PCInstrumentTime.Now);
            return true;
        }

        public override void Ignore()
        {
            // Not supported
        }

        public override void Retry()
        {
            // Not supported
        }

        public override void Fail()
        {
            // Not supported
        }

        /// <summary>
        ///	Loads the device instance settings from a persistent store.
        /// </summary>
        /// <param name="xmlSettings">
        /// The XmlDocument element to load from.
        /// </param>
        /// <returns>
        /// True if successful; false otherwise.
        /// </returns>
        public override bool Load(XmlElement xmlSettings)
        {
            bool bSucceeded = true;
            try
            {
                // Loaded values go straight into CurrentSettings and skip DesiredSettings and
                // Apply; each call passes a fallback as its third argument, for example 5 for
                // AsyncOutputInterval.
                CurrentSettings.RCDEnabled = XMLHelper.LoadAttribute(xmlSettings, "RCDEnabled", true);
                CurrentSettings.AsyncGridPositionOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "AsyncGridPositionOutputEnabled", false);
                CurrentSettings.AsyncGeographicPositionOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "AsyncGeographicPositionOutputEnabled", false);
                CurrentSettings.AsyncDeviceStatusOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "AsyncDeviceStatusOutputEnabled", false);
                CurrentSettings.AsyncAlarmOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "AsyncAlarmOutputEnabled", false);
                CurrentSettings.AsyncEventOutputEnabled = XMLHelper.LoadAttribute(xmlSettings, "AsyncEventOutputEnabled", false);
                CurrentSettings.AsyncOutputInterval = XMLHelper.LoadAttribute(xmlSettings, "AsyncOutputInterval", 5);
                CurrentSettings.SmsSubscriptionEnabled = XMLHelper.LoadAttribute(xmlSettings, "SmsSubscriptionEnabled", false);
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed; attributes read before the failing one
                // keep their new values, and the rest keep whatever they held before.
                WindowsEvent.Log(e);
                bSucceeded = false;
            }

            return bSucceeded;
        }

        /// <summary>
        ///	Called to enable the device instance to save its settings
        /// </summary>
        /// <param name="doc">
        /// The XmlDocument node to be saved.
        /// </param>
        /// <param name="SettingsElement">
        /// The XmlDocument element to be saved
        /// </param>
        /// <returns>
        /// True if successful; false otherwise.
        /// </returns>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bSucceeded = true;
            try
            {
                // Attribute names must match the ones Load reads, or a saved value will come back
                // as its fallback on the next load.
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "RCDEnabled", CurrentSettings.RCDEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "AsyncGridPositionOutputEnabled", CurrentSettings.AsyncGridPositionOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "AsyncGeographicPositionOutputEnabled", CurrentSettings.AsyncGeographicPositionOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "AsyncDeviceStatusOutputEnabled", CurrentSettings.AsyncDeviceStatusOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "AsyncAlarmOutputEnabled", CurrentSettings.AsyncAlarmOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "AsyncEventOutputEnabled", CurrentSettings.AsyncEventOutputEnabled);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "AsyncOutputInterval", CurrentSettings.AsyncOutputInterval);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SmsSubscriptionEnabled", CurrentSettings.SmsSubscriptionEnabled);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
                bSucceeded = false;
            }

            return bSucceeded;
        }

        /// <summary>
        /// Called to save the device type template settings into the device template file
        /// </summary>
        /// <param name="doc">
        /// The XmlDocument node being saved.
        /// </param>
        /// <param name="SettingsElement">
        /// The XmlDocument element being saved.
        /// </param>
        /// <returns>
        /// True if successful; false otherwise
        /// </returns>
        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // The template stores exactly the same attributes as the instance settings.
            return Save(doc, ref SettingsElement);
        }

        /// <summary>
        ///	Called to enable the instance to respond to an indication that any settings should be applied. 
        /// This is asynchronous and typically occurs only when apply has occurred successfully.
        /// </summary>
        /// <returns>
        ///	true if successful; false otherwise
        /// </returns>
        public override bool Apply()
        {
            // The clean-up step receives the apply result, and the same result is returned to the
            // caller.
            bool bSuccess = AsyncApply();
            ApplyCleanUpActions(bSuccess);
            return bSuccess;
        }

        /// <summary>
        ///	Called to get the default settings for	the device 
        /// </summary>
        /// <returns>
        ///	RCDProperties object
        /// </returns>
        public override T GetDefaultProperties<T>()
        {
            // Builds fresh defaults that share the current settings' DeviceUID; the as-cast
            // returns null when T is not compatible with RCDProperties.
            return PropertyFactory.CreateDefaultProperties<RCDProperties>(((DeviceProperties)this.CurrentSettings).DeviceUID) as T;
        }

        #region Private Functions

        /// <summary>
        ///	Entry point for asynchronous apply process.
        /// </summary>
        /// <returns>
        ///	true: successful
        ///	false: failure
        /// </returns>
        private bool AsyncApply()
        {
            if ((DesiredSettings != null) && (CurrentSettings != null))
            {
                // Only RCDEnabled is carried from desired to current here; the async output flags,
                // interval and SMS subscription stay only in DesiredSettings.
                if (DesiredSettings.RCDEnabled != CurrentSettings.RCDEnabled)
                {
                    CurrentSettings.RCDEnabled = DesiredSettings.RCDEnabled;
                }

                // The broadcast happens whenever both sets exist, even when nothing changed;
                // AsyncApply returns true in every case.
                this.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), this.GetPropertiesCopy()));
            }

            return true;
        }

        public void TransmitData(IRemoteControlData iRCD)
        {
            using(this.m_TransmitDataLock.EnterWrite(33000))
            {
                // The text is wrapped into a complete frame before transmission; for example, a
                // command string becomes one byte array that is sent as a single unit.
                byte[] Frame = RCDataFrameProcessor.CreateFrame(iRCD.Text);

                // InstrumentTime.MinValue is passed as the time argument of the base transmit.
                base.TransmitData(Frame, InstrumentTime.MinValue);
            }
        }

        /// <summary>
        /// Subscribe some object method(s) to RemoteControlDataEventArgs 
        /// </summary>
        /// <param name="handler">
        /// The object method to subscribe
        /// </param>
        public void SubscribeTo_RemoteControlData(BaseSuperDelegate handler)
        {
            this.m_RemoteControlDataDelegate.SubscribeTo(handler, 0);
        }

        /// <summary>
        /// UnSubscribe some object method(s) to RemoteControlDataEventArgs 
        /// </summary>
        /// <param name="handler">
        /// The object method to unsubscribe
        /// </param>
        public void UnSubscribeTo_RemoteControlData(BaseSuperDelegate handler)
        {
            this.m_RemoteControlDataDelegate.UnSubscribeTo(handler);
        }

        /// <summary>
        /// Must process the native device frame into 1 or more Observable classes
        /// </summary>
        /// <param name="bDecodedOk">Set to the result of the process</param>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            // An empty list is returned unchanged when the received data, its packet or its raw
            // bytes are null.
            bDecodedOk = false;
            SortedList<InstrumentTime, string> observables = new SortedList<InstrumentTime, string>();
            try
            {
                if ((receivedData != null) && (receivedData.DataPkt != null) && (receivedData.DataPkt.RawData != null))
                {
                    // Decoding can produce several strings from one receive, each keyed by its
                    // instrument time, and every entry becomes a separate event.
                    observables = this.m_FrameProcessor.DecodeFrame(receivedData.DataPkt.RawData);
                    foreach(InstrumentTime InTime in observables.Keys)
                    {
                        IRemoteControlData RemoteControlData = new RemoteControlData();

                        string Data = observables[InTime];

                        // A frame that failed its CRC arrives as the CRCERROR sentinel; it is
                        // passed on with CrcError set and empty text, so subscribers still learn a
                        // bad frame arrived.
                        if(Data == RCDataFrameProcessor.CRCERROR)
                        {
                            RemoteControlData.CrcError = true;
                            RemoteControlData.Text = string.Empty;
                        }
                        else
                        {
                            RemoteControlData.CrcError = false;
                            RemoteControlData.Text = Data;
                        }

                        // Queued to the thread pool so slow subscribers do not hold up decoding;
                        // entries from one receive may therefore reach subscribers out of order.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncRemoteControlDataEventFire), RemoteControlData);
                    }
                    bDecodedOk = observables.Count > 0;
                }
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }
            // After a caught exception the list holds whatever DecodeFrame produced, including
            // entries whose events were already queued.
            return observables;
        }

        private void AsyncRemoteControlDataEventFire(object o)
        {
            // The queued object is cast back to IRemoteControlData and fired with a null sender.
            RemoteControlDataEventArgs e = new RemoteControlDataEventArgs(o as IRemoteControlData);
            this.m_RemoteControlDataDelegate.Fire(null, e);
        }
        #endregion
    }
}
